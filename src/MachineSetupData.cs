/*
 * What a built machine's shape and physics tell about it, filled in when the machine is set up:
 * its bounds, the reach of its cubes, its inertia and centre of mass, and the offsets used to put
 * it down on the ground (cast the ground ray from the machine's top, keep its lowest cube on the
 * ground, place its centre of mass where it spawns).
 */
using UnityEngine;

internal sealed class MachineSetupData
{
    public bool isValid;
    public Transform rootTransform;
    public Vector3 boundsCentre;
    public float boundsExtentA;
    public float boundsExtentB;
    public float rangeX;
    public float rangeY;
    public float rangeZ;
    public int countX;
    public int countY;
    public int countZ;
    public Quaternion inertiaTensorRotation;
    public Vector3 inertiaTensor;
    public Vector3 rigidbodyCenterOfMass;
    public float centreOffsetA;
    public float centreOffsetB;

    public Vector3 centerOfMass
    {
        get { return boundsCentre; }
    }

    public float size
    {
        get { return boundsExtentB; }
    }

    public float radius
    {
        get { return Mathf.Max(boundsExtentA, boundsExtentB) * 0.5f; }
    }

    /// <summary>
    /// How far above the centre of mass the machine's top is.
    /// </summary>
    public float raycastHeight
    {
        get { return centreOffsetA; }
    }

    public float fba
    {
        get { return centreOffsetA; }
    }

    /// <summary>
    /// How far below the centre of mass the machine's lowest cube is.
    /// </summary>
    public float groundOffset
    {
        get { return centreOffsetB; }
    }

    public float fbf
    {
        get { return centreOffsetB; }
    }

    /// <summary>
    /// The centre of mass in the machine's own space.
    /// </summary>
    public Vector3 centerOffset
    {
        get { return rigidbodyCenterOfMass; }
    }

    public Vector3 faw
    {
        get { return rigidbodyCenterOfMass; }
    }
}
