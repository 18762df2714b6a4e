/*
 * When a computer-controlled machine stops being simulated: farther than visibleDistance from
 * the camera it is paused (its body made kinematic and moved along its path instead).
 */
using System;

[Serializable]
public sealed class ToggleKinematicInfo
{
    public float visibleDistance = 150f;
}
