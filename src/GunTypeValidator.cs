/*
 * The weapon rule of a robot: all its guns must be of one weapon category. The primary category is
 * the one with the most guns on the robot (the first such one, in the order of the categories, on
 * a tie); HasSingleGunType tells whether the robot keeps the rule, and GetOtherCategoryGuns lists the guns of the other
 * categories, which have to go for it to keep it.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class GunTypeValidator
{
    [Inject]
    internal ChunkStorage Cubes { private get; set; }

    [Inject]
    internal CubePowerTable CubeRules { private get; set; }

    public bool IsGunType(CubeTypeID cubeType)
    {
        return CubeRules.IsWeapon(cubeType);
    }

    Dictionary<WeaponCategory, List<CubeData>> GunsByCategory()
    {
        Dictionary<WeaponCategory, List<CubeData>> guns = new Dictionary<WeaponCategory, List<CubeData>>();
        foreach (CubeData cube in Cubes.GetAllCubes())
        {
            if (IsGunType(cube.GetPersistentData().cubeType))
            {
                List<CubeData> list;
                if (!guns.TryGetValue(cube.GetPersistentData().weaponCategory, out list))
                {
                    list = new List<CubeData>();
                    guns[cube.GetPersistentData().weaponCategory] = list;
                }
                list.Add(cube);
            }
        }
        return guns;
    }

    public WeaponCategory GetSelectedPrimaryWeaponCategory()
    {
        WeaponCategory primary = WeaponCategory.NotAWeapon;
        int most = 0;
        foreach (KeyValuePair<WeaponCategory, List<CubeData>> entry in GunsByCategory())
        {
            if (entry.Value.Count > most || (entry.Value.Count == most && entry.Key < primary))
            {
                most = entry.Value.Count;
                primary = entry.Key;
            }
        }
        return primary;
    }

    public bool HasSingleGunType()
    {
        return GunsByCategory().Count <= 1;
    }

    public IList<CubeData> GetOtherCategoryGuns()
    {
        WeaponCategory primary = GetSelectedPrimaryWeaponCategory();
        List<CubeData> others = new List<CubeData>();
        foreach (KeyValuePair<WeaponCategory, List<CubeData>> entry in GunsByCategory())
        {
            if (entry.Key != primary)
            {
                others.AddRange(entry.Value);
            }
        }
        return others;
    }
}
