/*
 * A cell of a robot's cube grid: three bytes x, y, z. Adds other cells or integer offsets, reads
 * and writes an axis by index, and packs into a uint grid key (x in the low byte, then y, then z)
 * that KeyGrid unpacks again; the key also serves as its hash code.
 */
using UnityEngine;

public struct Byte3
{
    public byte x;
    public byte y;
    public byte z;

    public static readonly Byte3 MaxValue = new Byte3(byte.MaxValue, byte.MaxValue, byte.MaxValue);
    public static readonly Byte3 MinValue = new Byte3(0, 0, 0);

    public Byte3(byte x, byte y, byte z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public Byte3(Int3 cell)
    {
        x = (byte)cell.x;
        y = (byte)cell.y;
        z = (byte)cell.z;
    }

    public Byte3(Vector3 cell)
    {
        x = (byte)Mathf.RoundToInt(cell.x);
        y = (byte)Mathf.RoundToInt(cell.y);
        z = (byte)Mathf.RoundToInt(cell.z);
    }

    public byte this[int axis]
    {
        get
        {
            return axis == 0 ? x : (axis == 1 ? y : z);
        }
        set
        {
            if (axis == 0)
            {
                x = value;
            }
            else if (axis == 1)
            {
                y = value;
            }
            else
            {
                z = value;
            }
        }
    }

    public static uint GridKey(byte x, byte y, byte z)
    {
        return (uint)(x | (y << 8) | (z << 16));
    }

    public uint GridKey()
    {
        return GridKey(x, y, z);
    }

    public static Byte3 KeyGrid(int key)
    {
        return new Byte3((byte)(key & 0xFF), (byte)((key >> 8) & 0xFF), (byte)((key >> 16) & 0xFF));
    }

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }

    public static Byte3 operator +(Byte3 a, Byte3 b)
    {
        return new Byte3((byte)(a.x + b.x), (byte)(a.y + b.y), (byte)(a.z + b.z));
    }

    public static Byte3 operator +(Byte3 a, Int3 b)
    {
        return new Byte3((byte)(a.x + b.x), (byte)(a.y + b.y), (byte)(a.z + b.z));
    }

    public static Int3 operator -(Byte3 a, Byte3 b)
    {
        return new Int3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static bool operator ==(Byte3 a, Byte3 b)
    {
        return a.x == b.x && a.y == b.y && a.z == b.z;
    }

    public static bool operator !=(Byte3 a, Byte3 b)
    {
        return !(a == b);
    }

    public static explicit operator Byte3(Int3 cell)
    {
        return new Byte3(cell);
    }

    public override bool Equals(object obj)
    {
        return obj is Byte3 && (Byte3)obj == this;
    }

    public override int GetHashCode()
    {
        return (int)GridKey();
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}
