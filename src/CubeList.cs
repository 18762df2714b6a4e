/*
 * A snapshot of a remote machine at one time: the position, rotation and angular velocity of each
 * of its bodies, in the order of the machine's body parts, and the state of its weapon (the point
 * it aims at and the target point in the weapon's frame). The interpolators read the bodies under
 * several names.
 */
using System.IO;
using UnityEngine;

internal sealed class CubeList : PlayerHistoryFrame
{
    public BodyState[] entities = new BodyState[0];
    public WeaponState weaponData = new WeaponState();

    public BodyState[] points
    {
        get { return entities; }
    }

    public BodyState[] playerStates
    {
        get { return entities; }
    }

    public WeaponState weaponRaycastState
    {
        get { return weaponData; }
    }

    public WeaponState aimPoint
    {
        get { return weaponData; }
    }

    /* A machine's state from the snapshot its owner sends (MachineBodySnapshot's bytes): its body's centre of mass
       in the world, its rotation and spin, its aim point and the time it was taken. */
    public static CubeList Read(byte[] data)
    {
        using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
        {
            BodyState body = new BodyState();
            Vector3 position = ReadVector(reader);
            body.rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            ReadVector(reader);
            body.angularVelocity = ReadVector(reader);
            body.position = position + body.rotation * ReadVector(reader);
            CubeList state = new CubeList();
            state.entities = new BodyState[] { body };
            state.weaponData.aimPoint = ReadVector(reader);
            state.timeStamp = reader.ReadSingle();
            return state;
        }
    }

    static Vector3 ReadVector(BinaryReader reader)
    {
        return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    }

    internal sealed class BodyState
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 angularVelocity;
    }

    internal sealed class WeaponState
    {
        public Vector3 aimPoint;
        public Vector3 localTargetPoint;
    }
}
