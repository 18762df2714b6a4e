/*
 * A snapshot of the local machine's body that the client sends the game server a few times a
 * second: where the body is and how it turns, how fast it moves and spins, its centre of mass,
 * the point its weapons aim at and when it was taken. ToBytes gives its bytes.
 */
using System.IO;
using UnityEngine;

internal sealed class MachineBodySnapshot
{
    readonly Vector3 _position;
    readonly Quaternion _rotation;
    readonly Vector3 _velocity;
    readonly Vector3 _angularVelocity;
    readonly Vector3 _centerOfMass;
    readonly Vector3 _aimPoint;
    readonly float _time;

    public MachineBodySnapshot(Rigidbody body, Vector3 centerOfMass, Vector3 aimPoint, float time)
    {
        _position = body.position;
        _rotation = body.rotation;
        _velocity = body.velocity;
        _angularVelocity = body.angularVelocity;
        _centerOfMass = centerOfMass;
        _aimPoint = aimPoint;
        _time = time;
    }

    public byte[] ToBytes()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                Write(writer, _position);
                writer.Write(_rotation.x);
                writer.Write(_rotation.y);
                writer.Write(_rotation.z);
                writer.Write(_rotation.w);
                Write(writer, _velocity);
                Write(writer, _angularVelocity);
                Write(writer, _centerOfMass);
                Write(writer, _aimPoint);
                writer.Write(_time);
                return stream.ToArray();
            }
        }
    }

    static void Write(BinaryWriter writer, Vector3 value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
        writer.Write(value.z);
    }
}
