/*
 * Network message for a machine's pose, holding position, rotation and id. Position and rotation
 * are compressed into 16-bit components through DataCompressor. Serialize and Deserialize must
 * agree on field order. Deserialize reads six Int16 values, three for position and three for
 * rotation, and then one id byte, 13 bytes in all. The file also declares ItemBatch, a plain
 * holder for a list of garage slot data.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal sealed class MachineTransformMessage : SerializableData
{
    public Vector3 position;
    public Quaternion rotation;
    public int machineId;

    /// <summary>
    /// Velocity and angularVelocity can be set through the constructor but are not part of the
    /// serialized form, so a received message does not carry them.
    /// </summary>
    public Vector3 velocity;
    public Vector3 angularVelocity;

    public MachineTransformMessage(byte[] bytes) : base(bytes)
    {
    }

    public MachineTransformMessage(Vector3 _position, Quaternion _rotation, int _machineId)
    {
        position = _position;
        rotation = _rotation;
        machineId = _machineId;
        // This constructor zeroes both velocities.
        velocity = Vector3.zero;
        angularVelocity = Vector3.zero;
    }

    public MachineTransformMessage(Vector3 _position, Quaternion _rotation, int _machineId, Vector3 _velocity, Vector3 _angularVelocity)
    {
        position = _position;
        rotation = _rotation;
        machineId = _machineId;
        velocity = _velocity;
        angularVelocity = _angularVelocity;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (var writer = new BinaryWriter(stream))
            {
                DataCompressor.V3Compressed posCompress = DataCompressor.CompressVector3(position, DataCompressor.CompressionType.MachinePosition);
                // Position and rotation use different compression settings, so each must be
                // decompressed with the same type it was compressed with.
                DataCompressor.Q3Compressed rotCompress = DataCompressor.CompressQuaternion(rotation, DataCompressor.CompressionType.MachineRotation);

                // The write order must stay position x, y, z, then rotation x, y, z, then the id,
                // to match the reads in Deserialize.
                writer.Write(posCompress.x);
                writer.Write(posCompress.y);
                writer.Write(posCompress.z);
                writer.Write(rotCompress.x);
                writer.Write(rotCompress.y);
                writer.Write(rotCompress.z);
                // The id is truncated to its low byte, as in MachineRotationMessage, so ids above
                // 255 wrap.
                writer.Write((byte)machineId);

                return stream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            using (var reader = new BinaryReader(stream))
            {
                var posCompress = new DataCompressor.V3Compressed();
                var rotCompress = new DataCompressor.Q3Compressed();

                // Each component is read as an Int16, so the compressed values must be written as
                // 16-bit values.
                posCompress.x = reader.ReadInt16();
                posCompress.y = reader.ReadInt16();
                posCompress.z = reader.ReadInt16();

                rotCompress.x = reader.ReadInt16();
                rotCompress.y = reader.ReadInt16();
                rotCompress.z = reader.ReadInt16();

                position = DataCompressor.DecompressVector3(posCompress, DataCompressor.CompressionType.MachinePosition);
                rotation = DataCompressor.DecompressQuaternion(rotCompress, DataCompressor.CompressionType.MachineRotation);

                machineId = reader.ReadByte();
            }
        }
    }
}

/// <summary>
/// Nothing but a container. The constructor leaves items null until a caller assigns a list.
/// </summary>
internal sealed class ItemBatch
{
    public List<GarageSlotData2> items;

    public ItemBatch()
    {
    }
}
