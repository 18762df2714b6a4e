/*
 * The stats of each machine's weapons by machine index, keyed by the weapon cube's cell.
 */
using System.Collections.Generic;

internal sealed class AmmoService
{
    readonly Dictionary<int, Dictionary<uint, WeaponStats>> _weapons = new Dictionary<int, Dictionary<uint, WeaponStats>>();

    public void RegisterWeapons(int machineIndex, Dictionary<uint, WeaponStats> weapons)
    {
        _weapons[machineIndex] = weapons;
    }

    public void RemoveWeapons(int machineIndex)
    {
        _weapons.Remove(machineIndex);
    }

    public Dictionary<uint, WeaponStats> GetWeapons(int machineIndex)
    {
        return _weapons[machineIndex];
    }
}
