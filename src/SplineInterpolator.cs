/*
 * Cubic Hermite interpolation through timed samples: the tangent at each sample is the slope to
 * its neighbours (one-sided at the ends), and a time outside the samples is extrapolated along the
 * nearest end segment. The samples may come in any time order.
 */
using System;
using UnityEngine;

internal static class SplineInterpolator
{
    public static Vector3 InterpolationPointHermite(float[] times, Vector3[] points, float time)
    {
        return new Vector3(
            InterpolationHermite(times, Component(points, 0), time),
            InterpolationHermite(times, Component(points, 1), time),
            InterpolationHermite(times, Component(points, 2), time));
    }

    /// <summary>
    /// The interpolated value at time.
    /// </summary>
    public static float InterpolationHermite(float[] times, float[] values, float time)
    {
        int count = times.Length;
        if (count == 1)
        {
            return values[0];
        }
        float[] t = (float[])times.Clone();
        float[] v = (float[])values.Clone();
        Array.Sort(t, v);

        int k = 0;
        while (k < count - 2 && time > t[k + 1])
        {
            k++;
        }
        float span = t[k + 1] - t[k];
        if (span <= 0f)
        {
            return v[k + 1];
        }
        float m0 = Slope(t, v, k) * span;
        float m1 = Slope(t, v, k + 1) * span;
        float s = (time - t[k]) / span;
        float s2 = s * s;
        float s3 = s2 * s;
        return (2f * s3 - 3f * s2 + 1f) * v[k] + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * v[k + 1] + (s3 - s2) * m1;
    }

    static float Slope(float[] t, float[] v, int i)
    {
        int a = i > 0 ? i - 1 : i;
        int b = i < t.Length - 1 ? i + 1 : i;
        float dt = t[b] - t[a];
        return dt > 0f ? (v[b] - v[a]) / dt : 0f;
    }

    static float[] Component(Vector3[] points, int axis)
    {
        float[] values = new float[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            values[i] = points[i][axis];
        }
        return values;
    }
}
