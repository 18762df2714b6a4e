/*
 * A signed grid cell or offset: three ints x, y, z, with the vector arithmetic the grid code
 * uses, conversions from and to grid cells (Byte3) and to a Vector3.
 */
using UnityEngine;

public struct Int3
{
    public int x;
    public int y;
    public int z;

    public static readonly Int3 zero = new Int3(0, 0, 0);
    public static readonly Int3 one = new Int3(1, 1, 1);

    public Int3(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public Int3(Vector3 v)
    {
        x = Mathf.RoundToInt(v.x);
        y = Mathf.RoundToInt(v.y);
        z = Mathf.RoundToInt(v.z);
    }

    public Int3(Byte3 cell)
    {
        x = cell.x;
        y = cell.y;
        z = cell.z;
    }

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }

    public static Int3 operator +(Int3 a, Int3 b)
    {
        return new Int3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Int3 operator -(Int3 a, Int3 b)
    {
        return new Int3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static Int3 operator -(Int3 a)
    {
        return new Int3(-a.x, -a.y, -a.z);
    }

    public static Int3 operator *(Int3 a, int d)
    {
        return new Int3(a.x * d, a.y * d, a.z * d);
    }

    public static bool operator ==(Int3 a, Int3 b)
    {
        return a.x == b.x && a.y == b.y && a.z == b.z;
    }

    public static bool operator !=(Int3 a, Int3 b)
    {
        return !(a == b);
    }

    public static explicit operator Int3(Byte3 cell)
    {
        return new Int3(cell);
    }

    public override bool Equals(object obj)
    {
        return obj is Int3 && (Int3)obj == this;
    }

    public override int GetHashCode()
    {
        return x ^ (y << 10) ^ (z << 20);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}
