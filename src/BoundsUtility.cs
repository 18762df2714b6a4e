/*
 * Grid helpers: the cube data at a cell of a grid, the cube face a direction points through, and
 * the one-cell offset that leads out of a given face.
 */
using UnityEngine;

internal static class BoundsUtility
{
    public static CubeData FindCube(Byte3 cell, ChunkStorage storage)
    {
        Cube cube = storage.GetCube(cell);
        return cube == null ? null : cube.GetData();
    }

    public static CubeFace GetFaceFromDirection(Vector3 direction)
    {
        float x = Mathf.Abs(direction.x);
        float y = Mathf.Abs(direction.y);
        float z = Mathf.Abs(direction.z);
        if (y >= x && y >= z)
        {
            return direction.y > 0f ? CubeFace.Up : CubeFace.Down;
        }
        if (z >= x)
        {
            return direction.z > 0f ? CubeFace.Front : CubeFace.Back;
        }
        return direction.x > 0f ? CubeFace.Right : CubeFace.Left;
    }

    public static Int3 GetFaceOffset(CubeFace face)
    {
        switch (face)
        {
            case CubeFace.Up:
                return new Int3(0, 1, 0);
            case CubeFace.Down:
                return new Int3(0, -1, 0);
            case CubeFace.Front:
                return new Int3(0, 0, 1);
            case CubeFace.Back:
                return new Int3(0, 0, -1);
            case CubeFace.Right:
                return new Int3(1, 0, 0);
            case CubeFace.Left:
                return new Int3(-1, 0, 0);
            default:
                return Int3.zero;
        }
    }
}
