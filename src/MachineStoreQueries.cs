/*
 * The rest of MachineStore: the names other code finds the loaded machines under, and the set-up
 * of the weapons of other players' machines, which takes them off local input once they are built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal sealed partial class MachineStore
{
    public WeaponTargetingData GetTargetingData(string playerName)
    {
        return GetByName(playerName);
    }

    public WeaponTargetingData GetWeaponData(string playerName)
    {
        return GetByName(playerName);
    }

    /// <summary>
    /// Waits one frame for the weapons to start, then keeps them from firing on local input:
    /// another player's weapons fire only on what the game server relays.
    /// </summary>
    IEnumerator SetupWeapons(List<BodyPart> parts)
    {
        yield return null;

        foreach (BodyPart part in parts)
        {
            foreach (BaseWeapon weapon in part.root.GetComponentsInChildren<BaseWeapon>())
            {
                weapon.enabled = false;
            }
        }
    }
}
