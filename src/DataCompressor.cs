/*
 * Packs positions, rotations and single values into short or byte integers for network messages
 * and unpacks them again. Each kind of value has its own range: a value is scaled from that range
 * onto the integer's range, so the precision is the range divided by the integer's steps.
 * A rotation travels as the x, y and z of its unit quaternion taken with w not negative; w is
 * rebuilt from them.
 */
using UnityEngine;

internal static class DataCompressor
{
    internal enum CompressionType
    {
        MachinePosition,
        MachineRotation,
        FireMissRange
    }

    internal struct V3Compressed
    {
        public short x;
        public short y;
        public short z;
    }

    internal struct Q3Compressed
    {
        public short x;
        public short y;
        public short z;
    }

    static float Range(CompressionType type)
    {
        switch (type)
        {
            case CompressionType.MachinePosition:
                return 2048f;
            case CompressionType.FireMissRange:
                return 1024f;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// The range of the values packed into one byte: the type's own range (a rotation's one also
    /// carries a team base's capture progress, from 0 to 1).
    /// </summary>
    static float ByteRange(CompressionType type)
    {
        return Range(type);
    }

    public static short CompressFloat(float value, CompressionType type)
    {
        float range = Range(type);
        return (short)Mathf.RoundToInt(Mathf.Clamp(value, -range, range) / range * short.MaxValue);
    }

    public static float DecompressFloat(short value, CompressionType type)
    {
        return value * Range(type) / short.MaxValue;
    }

    public static byte CompressFloatAsByte(float value, CompressionType type)
    {
        float range = ByteRange(type);
        float share = (Mathf.Clamp(value, -range, range) + range) / (2f * range);
        return (byte)Mathf.RoundToInt(share * byte.MaxValue);
    }

    public static float DecompressFloatAsByte(byte value, CompressionType type)
    {
        float range = ByteRange(type);
        return (float)value / byte.MaxValue * 2f * range - range;
    }

    public static V3Compressed CompressVector3(Vector3 value, CompressionType type)
    {
        V3Compressed compressed = new V3Compressed();
        compressed.x = CompressFloat(value.x, type);
        compressed.y = CompressFloat(value.y, type);
        compressed.z = CompressFloat(value.z, type);
        return compressed;
    }

    public static Vector3 DecompressVector3(V3Compressed value, CompressionType type)
    {
        return new Vector3(DecompressFloat(value.x, type), DecompressFloat(value.y, type), DecompressFloat(value.z, type));
    }

    public static Q3Compressed CompressQuaternion(Quaternion value, CompressionType type)
    {
        float sign = value.w < 0f ? -1f : 1f;
        Q3Compressed compressed = new Q3Compressed();
        compressed.x = CompressFloat(value.x * sign, CompressionType.MachineRotation);
        compressed.y = CompressFloat(value.y * sign, CompressionType.MachineRotation);
        compressed.z = CompressFloat(value.z * sign, CompressionType.MachineRotation);
        return compressed;
    }

    public static Quaternion DecompressQuaternion(Q3Compressed value, CompressionType type)
    {
        float x = DecompressFloat(value.x, CompressionType.MachineRotation);
        float y = DecompressFloat(value.y, CompressionType.MachineRotation);
        float z = DecompressFloat(value.z, CompressionType.MachineRotation);
        float w = Mathf.Sqrt(Mathf.Max(0f, 1f - x * x - y * y - z * z));
        return new Quaternion(x, y, z, w);
    }
}
