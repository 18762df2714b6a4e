/*
 * The cube types the game offers, as the cube catalog reads them: id, name, sprite, category,
 * weapon category, CPU rating, health, and whether the type is a pilot seat. Every type fills one
 * cell and connects to its neighbours through all six faces. Its prefab is the placeholder of its
 * name, with the scripts every garage cube carries (its colour updater and collision check) and
 * the mesh that a battle's chunk combiner merges (and, but for chassis cubes, the darkener that
 * shows a battle's damage). Its battle version (simulationCube, kept switched off like a prefab)
 * carries the colour updater, mesh and darkener too, and the battle scripts: a driving cube's carries a motorized, steering wheel, the radar
 * its enemy radar, the pilot seat the alignment rectifier that rights the robot, the radar jammer its jammer and the laser cannon its instant-hit weapon with
 * placeholder effects.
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
            Entry(2295832805, "Radar", "Radar", CubeCategory.Special, WeaponCategory.NotAWeapon, 2, 100, false),
            Entry(2295832806, "RadarJammer", "RadarJammer", CubeCategory.Special, WeaponCategory.NotAWeapon, 2, 100, false),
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
        GameObject battle = Resources.Load<GameObject>(name + "Simulation");
        type.prefab.GetComponent<CubeInstance>().simulationCube = battle;
        if (type.prefab.GetComponent<CubeColorUpdater>() == null)
        {
            battle.SetActive(false);
            battle.AddComponent<CubeColorUpdater>();
            battle.AddComponent<MeshFilter>();
            battle.AddComponent<MeshRenderer>();
            type.prefab.AddComponent<CubeColorUpdater>();
            type.prefab.AddComponent<Mothership.CubeCollisionCheck>();
            type.prefab.AddComponent<MeshFilter>();
            type.prefab.AddComponent<MeshRenderer>();
            if (category != CubeCategory.Chassis)
            {
                type.prefab.AddComponent<MachinePartDarkener>();
                battle.AddComponent<MachinePartDarkener>();
            }
            if (category == CubeCategory.Driving)
            {
                battle.AddComponent<WheelCollider>();
                battle.AddComponent<WheelGraphics>();
                CubeWheel wheel = battle.AddComponent<CubeWheel>();
                wheel.motorized = true;
                wheel.steerable = true;
            }
            if (pilotSeat)
            {
                CubeHAR rectifier = battle.AddComponent<CubeHAR>();
                rectifier.loopSFX = new ParticleSystem[0];
                rectifier.fireSFX = Effect(name + "RectifierFire");
                rectifier.maxMass = 1000f;
                rectifier.accel = 10f;
                rectifier.torqueNoWings = 20f;
                rectifier.torqueWithWings = 10f;
            }
            if (name == "Radar")
            {
                CubeEnemyRadar radar = battle.AddComponent<CubeEnemyRadar>();
                radar.horizTrans = battle.transform;
                radar.vertTrans = battle.transform;
                radar.indicators = new GameObject[0];
            }
            if (name == "RadarJammer")
            {
                battle.AddComponent<CubeRadarJammer>().top = battle.transform;
            }
            if (weapon == WeaponCategory.LaserCannon)
            {
                InstantProjectileWeapon laser = battle.AddComponent<InstantProjectileWeapon>();
                laser.WeaponStats = new WeaponInfo();
                laser.Accuracy = new WeaponAccuracy();
                laser.MoveLimits = new WeaponMoveLimits();
                laser.Effects = new WeaponEffects();
                laser.Effects.MuzzleFlashLocation = battle.transform;
                laser.Effects.MuzzleFlashPrefab = Effect(name + "MuzzleFlash");
                laser.HorizontalTransform = battle.transform;
                laser.VerticalTransform = battle.transform;
                laser.hitEffects.projectilePrefab = Resources.Load<InstantProjectile>(name + "Projectile").gameObject;
                laser.hitEffects.projectilePrefab.AddComponent<MeshRenderer>();
                laser.hitEffects.successfulImpactPrefab = Effect(name + "Hit");
                laser.hitEffects.impactPrefab = Effect(name + "Impact");
                laser.hitEffects.protoniumHitPrefab = Effect(name + "ProtoniumHit");
                laser.hitEffects.fusionShieldHitPrefab = Effect(name + "FusionShieldHit");
                laser._SuccessfulImpactShieldsPrefab = Effect(name + "ShieldHit");
                laser.ImpactSelfPrefab = Effect(name + "SelfImpact");
                // the enemy's versions, which a weapon that tracks the player (an AI opponent's) uses
                laser.Effects.MuzzleFlashPrefab_E = Effect(name + "MuzzleFlash_E");
                laser.hitEffects.projectilePrefab_E = Resources.Load<InstantProjectile>(name + "Projectile_E").gameObject;
                laser.hitEffects.projectilePrefab_E.AddComponent<MeshRenderer>();
                laser.hitEffects.successfulImpactPrefab_E = Effect(name + "Hit_E");
                laser.hitEffects.protoniumHitPrefab_E = Effect(name + "ProtoniumHit_E");
                laser.hitEffects.fusionShieldHitPrefab_E = Effect(name + "FusionShieldHit_E");
                laser._SuccessfulImpactShieldsPrefab_E = Effect(name + "ShieldHit_E");
            }
        }
        return type;
    }

    /* A weapon's effect prefab: the placeholder of its name, with the particles it plays. */
    static GameObject Effect(string name)
    {
        return Resources.Load<ParticleSystem>(name).gameObject;
    }
}
