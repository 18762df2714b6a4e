/*
 * The weapons of the machines in a battle: a weapon cube's object by its machine and cell, and
 * the stats of a machine's weapons by cell. The weapon stats are built by the weapons (issue 13)
 * from data the cube catalog does not hold yet, so a machine starts with none.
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
        return new Dictionary<uint, WeaponStats>();
    }

    public Dictionary<uint, WeaponStats> zwy(MachineModel model)
    {
        return GetWeaponStats(model);
    }

    /// <summary>
    /// The object of the weapon cube at that cell of a player's machine.
    /// </summary>
    public GameObject zxa(Byte3 cell, int playerId)
    {
        if (!Machines.Contains(TargetType.Player, playerId))
        {
            return null;
        }
        ChunkStorage grid = Grids.ulv(TargetType.Player, Machines.GetExtra(TargetType.Player, playerId));
        return grid != null ? grid.GetCubeObject(cell) : null;
    }

    /// <summary>
    /// The weapon of a player's machine named by its cell's key.
    /// </summary>
    public GameObject GetWeaponObject(int playerId, int weaponId)
    {
        return zxa(Byte3.KeyGrid(weaponId), playerId);
    }
}
