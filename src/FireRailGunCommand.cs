/*
 * Looks up a player's weapon object from the injected repository, finds its rail gun component and
 * sets the weapon's visual state from the fire data passed in through Inject. Inject must run
 * before Execute. Any exception on the way is logged and not rethrown, including one caused by a
 * missing or wrongly typed dependency.
 */
using System;
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;

internal sealed class FireRailGunCommand : ICommand, IInjectableCommand
{
    RailGunFireData _fireData;

    [Inject]
    public ModelRepository Spawner { private get; set; }

    [Inject]
    public DelayedEventTicker Effects { private get; set; }

    public ICommand Inject(object dependency)
    {
        // A dependency that is not RailGunFireData leaves the field null, so Execute then fails
        // inside its try block and only logs the error.
        _fireData = dependency as RailGunFireData;

        return this;
    }

    public void Execute()
    {
        try
        {
            GameObject weaponObject = Spawner.GetWeaponObject(_fireData.ownerId, _fireData.weaponId);

            // IsNull takes a UnityEngine.Object, so Unity's overloaded equality applies and a
            // destroyed weapon object is skipped as well.
            if (!IsNull(weaponObject))
            {
                RailGun railGun = weaponObject.GetComponentInChildren<RailGun>();

                if (!IsNull(railGun))
                    ApplyFireState(railGun.GetWeapon() as RailGunWeapon, _fireData.fireState);
            }
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    void ApplyFireState(RailGunWeapon weapon, FireTimingController.FireState fireState)
    {
        // Each handled state first detaches the muzzle flash, and states not listed here leave the
        // weapon untouched. Charging also schedules the weapon with the delay it received before
        // charging begins.
        switch (fireState)
        {
            case FireTimingController.FireState.Idle:
                weapon.DetachMuzzleFlash();
                break;
            case FireTimingController.FireState.Charging:
                weapon.DetachMuzzleFlash();
                Effects.Schedule(_fireData.delay, weapon);
                weapon.BeginCharging();
                break;
            case FireTimingController.FireState.Charged:
                weapon.DetachMuzzleFlash();
                weapon.BeginCharged();
                break;
        }
    }

    bool IsNull(UnityEngine.Object obj)
    {
        return obj == null;
    }
}
