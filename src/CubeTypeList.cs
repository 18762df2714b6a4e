/*
 * The cube types the game offers, as the cube catalog reads them: id, name, sprite, category,
 * weapon category, CPU rating, health, and whether the type is a pilot seat. Every type fills one
 * cell and connects to its neighbours through all six faces. Its prefab is the placeholder of its
 * name, with the scripts every garage cube carries (its colour updater and collision check) and
 * the mesh that a battle's chunk combiner merges (and, but for chassis cubes, the darkener that
 * shows a battle's damage).
 */
using UnityEngine;

internal static class CubeTypeList
{
    public static CubeTypeData[] Load()
    {
        return new CubeTypeData[]
        {
            Entry(CubeTypeID.StandardCubeID, "StandardCube", "Cube", CubeCategory.Chassis, WeaponCategory.NotAWeapon, 1, 100, false),
            Entry(2295832801, "PilotSeat", "PilotSeat", CubeCategory.Special, WeaponCategory.NotAWeapon, 1, 100, true),
            Entry(2295832802, "Wheel", "Wheel", CubeCategory.Driving, WeaponCategory.NotAWeapon, 3, 150, false),
            Entry(2295832803, "LaserCannon", "LaserCannon", CubeCategory.Hardware, WeaponCategory.LaserCannon, 5, 120, false),
            Entry(2295832804, "PlasmaLauncher", "PlasmaLauncher", CubeCategory.Hardware, WeaponCategory.PlasmaCannon, 6, 120, false),
        };
    }

    static CubeTypeData Entry(uint id, string name, string sprite, CubeCategory category, WeaponCategory weapon, uint cpu, int health, bool pilotSeat)
    {
        PersistentCubeData data = new PersistentCubeData();
        data.cubeType = new CubeTypeID(id);
        data.category = category;
        data.weaponCategory = weapon;
        data.cpuRating = cpu;
        data.health = health;
        data.pilotSeat = pilotSeat;
        Vector3[] faces = { Vector3.up, Vector3.down, Vector3.forward, Vector3.back, Vector3.right, Vector3.left };
        for (int i = 0; i < faces.Length; i++)
        {
            data.connectionPoints.Add(new ConnectionPoint(Vector3.zero, faces[i]));
        }

        CubeTypeData type = new CubeTypeData();
        type.name = name;
        type.spriteName = sprite;
        type.cubeData = data;
        type.prefab = Resources.Load<CubeInstance>(name).gameObject;
        if (type.prefab.GetComponent<CubeColorUpdater>() == null)
        {
            type.prefab.AddComponent<CubeColorUpdater>();
            type.prefab.AddComponent<Mothership.CubeCollisionCheck>();
            type.prefab.AddComponent<MeshFilter>();
            type.prefab.AddComponent<MeshRenderer>();
            if (category != CubeCategory.Chassis)
            {
                type.prefab.AddComponent<MachinePartDarkener>();
            }
        }
        return type;
    }
}
