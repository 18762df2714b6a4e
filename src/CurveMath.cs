/*
 * Samples the named interpolation curves: a value between 0 and max is scaled to 0..1 and mapped
 * through the curve, giving 0..1. Inverse curves fall from 1 to 0, the others rise from 0 to 1.
 */
using UnityEngine;

public static class CurveMath
{
    public static float Sample(float value, float max, InterpollationCurve curve)
    {
        float t = max > 0f ? Mathf.Clamp01(value / max) : 1f;
        switch (curve)
        {
            case InterpollationCurve.InverseLinear:
                return 1f - t;
            case InterpollationCurve.InverseSine:
                return Mathf.Cos(t * Mathf.PI * 0.5f);
            case InterpollationCurve.InverseSquare:
                return 1f - t * t;
            case InterpollationCurve.SharpInverseSquare:
                return (1f - t) * (1f - t);
            case InterpollationCurve.Square:
                return t * t;
            case InterpollationCurve.FastIncrease:
                return 1f - (1f - t) * (1f - t);
            default:
                return t;
        }
    }

    public static float Weigh(float value, float max, InterpollationCurve curve)
    {
        return Sample(value, max, curve);
    }

    public static float GetCurveScaledAccelerationValue(float value, float max, InterpollationCurve curve)
    {
        return Sample(value, max, curve);
    }
}
