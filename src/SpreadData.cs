/*
 * Plain holder for a distance range, a positional offset and a cap value.
 */
using UnityEngine;

internal sealed class SpreadData
{
    public float MinDistance;
    
    public float MaxDistance;
    
    public Vector3 Offset;

    public float Cap;

    public SpreadData()
    {
        this.Cap = 4.2949673E+09f;
    }
}
