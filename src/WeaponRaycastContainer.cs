/*
 * The weapon raycaster of each machine by machine index.
 */
using System.Collections.Generic;

internal sealed class WeaponRaycastContainer
{
    readonly Dictionary<int, WeaponRaycast> _raycasts = new Dictionary<int, WeaponRaycast>();

    public void RegisterWeaponRaycast(int machineIndex, WeaponRaycast raycast)
    {
        _raycasts[machineIndex] = raycast;
    }

    public void UnregisterWeaponRaycast(int machineIndex)
    {
        _raycasts.Remove(machineIndex);
    }

    public WeaponRaycast GetWeaponRaycast(int machineIndex)
    {
        WeaponRaycast raycast;
        return _raycasts.TryGetValue(machineIndex, out raycast) ? raycast : null;
    }
}
