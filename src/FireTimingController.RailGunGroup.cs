/*
 * The fire timing of rail guns is their group: it is activated when all of them are charged and
 * deactivated when that charge is broken.
 */
using System;

internal partial class FireTimingController : IRailGunGroup
{
    public void AddOnActivated(Action listener)
    {
        AddCompleted(listener);
    }

    public void AddOnDeactivated(Action listener)
    {
        AddInterrupted(listener);
    }
}
