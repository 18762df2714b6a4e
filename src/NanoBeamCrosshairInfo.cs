/*
 * The nano beam's crosshair data as set on the HUD: the indicator of the beam's range, shown while
 * any crosshair is up.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class NanoBeamCrosshairInfo
{
    public GameObject RangeIndicator;
}
