/*
 * A point where a cube joins a neighbour: the cell offset from the cube's own cell, in the cube's
 * unrotated frame, and the direction of the neighbour seen from there.
 */
using UnityEngine;

public class ConnectionPoint
{
    public Vector3 offset;
    public Vector3 direction;

    public ConnectionPoint(Vector3 offset, Vector3 direction)
    {
        this.offset = offset;
        this.direction = direction;
    }
}
