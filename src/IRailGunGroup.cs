/*
 * A machine's rail guns seen as one group: the gun that fires next, and the listeners told when
 * the group is fully charged (activated) and when its charge is broken (deactivated).
 */
using System;

internal interface IRailGunGroup
{
    RailGunWeapon GetFiringShot();

    void AddOnActivated(Action listener);

    void AddOnDeactivated(Action listener);
}
