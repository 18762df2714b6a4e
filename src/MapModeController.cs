/*
 * The switch between the battle's map modes (small map, full map); input listens to it.
 */
using System;

public interface MapModeController : Svelto.ES.Legacy.IComponent
{
    event Action<MMode> OnSwitch;

    void SwitchMode(MMode mapMode);
}
