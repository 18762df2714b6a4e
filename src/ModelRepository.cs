/*
 * The weapons of the machines in a battle: a weapon cube's object by its machine and cell, and
 * the stats of a machine's weapons by cell: each of its cubes that the cube list makes a weapon,
 * with that weapon's category, damage and ammo.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class ModelRepository
{
    [Inject]
    internal TargetIndexTable Machines { private get; set; }

    [Inject]
    internal CameraProbe Grids { private get; set; }

    public Dictionary<uint, WeaponStats> GetWeaponStats(MachineModel model)
    {
        Dictionary<uint, WeaponStats> weapons = new Dictionary<uint, WeaponStats>();
        foreach (CubeInfo cube in model.GetCubes().GetItems())
        {
            CubeTypeStats listed;
            if (SessionState2.CachedCubeList.TryGetValue(new CubeTypeID(cube.typeId), out listed) && listed.GetCategory() != WeaponCategory.NotAWeapon)
            {
                weapons[cube.gridLocation.GridKey()] = new CubeWeaponStats(listed);
            }
        }
        return weapons;
    }

    sealed class CubeWeaponStats : WeaponStats
    {
        public CubeWeaponStats(CubeTypeStats listed) : base(listed.GetDamage(), 0f, (int)listed.GetAmmoCount(), listed.GetCategory())
        {
        }
    }

    /// <summary>
    /// The object of the weapon cube at that cell of a machine, by the machine's index (as a shot
    /// names its shooter).
    /// </summary>
    public GameObject GetWeaponObject(Byte3 cell, int machine)
    {
        if (!Machines.Contains(TargetType.Player, machine))
        {
            return null;
        }
        ChunkStorage grid = Grids.FindGrid(TargetType.Player, machine);
        return grid != null ? grid.GetCubeObject(cell) : null;
    }

    /// <summary>
    /// The weapon of a machine named by its cell's key.
    /// </summary>
    public GameObject GetWeaponObject(int machine, int weaponId)
    {
        return GetWeaponObject(Byte3.KeyGrid(weaponId), machine);
    }
}
