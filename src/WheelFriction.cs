/*
 * The grip of a wheel, ski or tank track, set on the part's prefab: the forward and sideways
 * friction curves it gives its wheel colliders. The curves' stiffness follows the ground
 * material's friction, and eases toward highSpeedStiffness as the part turns faster.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class WheelFriction
{
    public float forwardExtremumSlip = 0.4f;
    public float forwardExtremumValue = 1f;
    public float forwardAsymptoteSlip = 0.8f;
    public float forwardAsymptoteValue = 0.5f;
    public float forwardStiffness = 1f;

    public float sidewaysExtremumSlip = 0.2f;
    public float sidewaysExtremumValue = 1f;
    public float sidewaysAsymptoteSlip = 0.5f;
    public float sidewaysAsymptoteValue = 0.75f;
    public float sidewaysStiffness = 1f;

    /// <summary>
    /// The share of the stiffness kept at full speed (a speed factor of 1 or more).
    /// </summary>
    public float highSpeedStiffness = 1f;

    public WheelFrictionCurve GetForwardWheelFrictionCurve(float materialFriction, float speedFactor)
    {
        return MakeCurve(forwardExtremumSlip, forwardExtremumValue, forwardAsymptoteSlip, forwardAsymptoteValue, forwardStiffness, materialFriction, speedFactor);
    }

    public WheelFrictionCurve GetSidewaysWheelFrictionCurve(float materialFriction, float speedFactor)
    {
        return MakeCurve(sidewaysExtremumSlip, sidewaysExtremumValue, sidewaysAsymptoteSlip, sidewaysAsymptoteValue, sidewaysStiffness, materialFriction, speedFactor);
    }

    WheelFrictionCurve MakeCurve(float extremumSlip, float extremumValue, float asymptoteSlip, float asymptoteValue, float stiffness, float materialFriction, float speedFactor)
    {
        WheelFrictionCurve curve = new WheelFrictionCurve();
        curve.extremumSlip = extremumSlip;
        curve.extremumValue = extremumValue;
        curve.asymptoteSlip = asymptoteSlip;
        curve.asymptoteValue = asymptoteValue;
        curve.stiffness = stiffness * materialFriction * Mathf.Lerp(1f, highSpeedStiffness, Mathf.Clamp01(Mathf.Abs(speedFactor)));
        return curve;
    }
}
