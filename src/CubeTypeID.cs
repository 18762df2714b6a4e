/*
 * Wraps a uint part type ID, with equality operators against other IDs and raw uints, an implicit
 * conversion from uint and an explicit one back.
 */
using System;

public struct CubeTypeID
{
    public uint ID;

    public CubeTypeID( uint id )
    {
        this.ID = id;
    }

    public static uint StandardCubeID = 2295832800; //Standard Cube

    public override int GetHashCode()
    {
        // IDs above int.MaxValue wrap to negative hash codes under the default unchecked cast.
        return ( int ) ID;
    }

    public override string ToString()
    {
        return ID.ToString();
    }

    public override bool Equals( object obj )
    {
        // Falls back to the struct's default field-by-field comparison.
        return base.Equals( obj );
    }

    public static bool operator ==( CubeTypeID a, CubeTypeID b )
    {
        return ( a.ID == b.ID );
    }

    public static bool operator ==( CubeTypeID a, uint b )
    {
        return ( a.ID == b );
    }

    public static bool operator !=( CubeTypeID a, CubeTypeID b )
    {
        return ( a.ID != b.ID );
    }

    public static bool operator !=( CubeTypeID a, uint b )
    {
        return ( a.ID != b );
    }

    public static implicit operator CubeTypeID( uint id )
    {
        return new CubeTypeID( id );
    }

    public static explicit operator uint( CubeTypeID cID )
    {
        return cID.ID;
    }

}
