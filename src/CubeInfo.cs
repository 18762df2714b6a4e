/*
 * One cube of a saved robot: its type id, its grid cell and the index of its rotation. The index
 * picks one of the 24 rotations that keep a cube on the grid (six directions for the cube's up,
 * times four turns about it); IndexFromRotation finds the one nearest a given rotation.
 */
using UnityEngine;

internal sealed class CubeInfo
{
    public uint typeId;
    public Byte3 gridLocation;
    public byte rotationIndex;

    static readonly Quaternion[] rotations = BuildRotations();

    public uint TypeId
    {
        get { return typeId; }
        set { typeId = value; }
    }

    public Byte3 GridLocation
    {
        get { return gridLocation; }
        set { gridLocation = value; }
    }

    public byte RotationIndex
    {
        get { return rotationIndex; }
        set { rotationIndex = value; }
    }

    public Byte3 position
    {
        get { return gridLocation; }
    }

    static Quaternion[] BuildRotations()
    {
        Vector3[] axes = { Vector3.up, Vector3.down, Vector3.forward, Vector3.back, Vector3.right, Vector3.left };
        Quaternion[] result = new Quaternion[24];
        int index = 0;
        for (int i = 0; i < axes.Length; i++)
        {
            Quaternion tilt = Quaternion.FromToRotation(Vector3.up, axes[i]);
            for (int turn = 0; turn < 4; turn++)
            {
                result[index++] = tilt * Quaternion.AngleAxis(turn * 90f, Vector3.up);
            }
        }
        return result;
    }

    public static Quaternion GetRotation(int index)
    {
        return rotations[index];
    }

    public static Quaternion RotationFromIndex(int index)
    {
        return GetRotation(index);
    }

    public static Quaternion IntToFloat(int index)
    {
        return GetRotation(index);
    }

    public static int IndexFromRotation(Quaternion rotation)
    {
        int best = 0;
        float bestDot = -1f;
        for (int i = 0; i < rotations.Length; i++)
        {
            float dot = Mathf.Abs(Quaternion.Dot(rotations[i], rotation));
            if (dot > bestDot)
            {
                bestDot = dot;
                best = i;
            }
        }
        return best;
    }
}
