/*
 * The battle statistics' display mode: switching it (shown or hidden) tells the input, which
 * then reads the controls that fit the mode.
 */
using System;

internal interface IStatsModeComponent : IInputComponent
{
    event Action<BSMode> OnSwitch;

    void SwitchMode(BSMode mode);
}

internal sealed class BattleStatsModeComponent : IStatsModeComponent
{
    public event Action<BSMode> OnSwitch = delegate { };

    public void SwitchMode(BSMode mode)
    {
        OnSwitch(mode);
    }
}
