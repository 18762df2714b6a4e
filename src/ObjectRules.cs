/*
 * The cells a cube covers, relative to its own cell, as a box (min and max offsets).
 */
internal sealed class ObjectRules
{
    public IntBounds GetBounds(CubeData cube)
    {
        IntBounds bounds = new IntBounds();
        bounds.Min = Int3.zero;
        bounds.Max = Int3.zero;
        for (int i = 0; i < cube.occupiedCells.Count; i++)
        {
            Int3 offset = cube.occupiedCells[i] - cube.gridPosition;
            bounds.Min = new Int3(System.Math.Min(bounds.Min.x, offset.x), System.Math.Min(bounds.Min.y, offset.y), System.Math.Min(bounds.Min.z, offset.z));
            bounds.Max = new Int3(System.Math.Max(bounds.Max.x, offset.x), System.Math.Max(bounds.Max.y, offset.y), System.Math.Max(bounds.Max.z, offset.z));
        }
        return bounds;
    }
}
