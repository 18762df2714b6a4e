/*
 * SwitchMode raises OnSwitch. The event starts with an empty handler, so raising it with no
 * subscribers is harmless.
 */
using System;
using UnityEngine;
using Svelto.ES.Legacy;

public class MapModeComponent : MapModeController, IInputComponent, IComponent
{
    public MapModeComponent()
    {
        OnSwitch = (m) => { };
    }

    public void SwitchMode(MMode mapMode)
    {
        OnSwitch(mapMode);
    }
    
    public event Action<MMode> OnSwitch;

    MMode _mapMode;
}
