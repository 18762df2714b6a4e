/*
 * Integer box that starts inverted, with Min at int.MaxValue and Max at int.MinValue; the copy
 * constructor copies both corners.
 */
using UnityEngine;

internal sealed class IntBounds
{
    public Int3 Min = Int3.one * int.MaxValue;

    public Int3 Max = Int3.one * int.MinValue;

    public IntBounds()
    {
    }

    public IntBounds(IntBounds a)
    {
        Min = a.Min;
        Max = a.Max;
    }
}
