/*
 * Random helpers: a recoil factor shaped by a normal curve and a uniform angle in degrees.
 */
using UnityEngine;

internal sealed class RandomUtil 
{
    static readonly float s_GaussianNormalization = 1.0f / Mathf.Sqrt(2.0f * Mathf.PI);

    static public float RandomRecoilFactor()
    {
        float x = Random.Range(0.0f, 2.0f);
        float c = Mathf.Exp(-x * x / 2.0f) * s_GaussianNormalization;
        // Example: x = 0 gives c ≈ 0.399 and output ≈ 0.003, and x = 2 gives c ≈ 0.054 and output
        // ≈ 0.865, so the output grows with x.
        float output = 1.0f - c * 2.5f;
        return output;
    }

    static public float RandomAngle()
    {
        return Random.Range(0.0f, 360.0f);
    }
}
