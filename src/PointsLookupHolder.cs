/*
 * Holds a uint-to-uint dictionary, which the constructor creates empty.
 */
using System.Collections.Generic;

internal sealed class PointsLookupHolder
{
    public Dictionary<uint, uint> pointsLookup;

    public PointsLookupHolder()
    {
        this.pointsLookup = new Dictionary<uint, uint>();
    }
}
