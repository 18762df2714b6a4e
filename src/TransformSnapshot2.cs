/*
 * Packs a tower slot category with a compressed position and rotation into bytes and unpacks them
 * again.
 */
using System.IO;
using UnityEngine;

internal sealed class TransformSnapshot2 : SerializableData
{
    public TowerSlot Category;
    public Vector3 Position;
    public Quaternion Rotation;

    /// <summary>
    /// The base constructor calls Deserialize, so the fields are filled before this empty body
    /// runs.
    /// </summary>
    public TransformSnapshot2(byte[] data) : base(data)
    {
    }

    public TransformSnapshot2(TowerSlot category, Vector3 position, Quaternion rotation)
    {
        Position = position;
        Rotation = rotation;
        Category = category;
    }

    /// <summary>
    /// The layout, matching Deserialize, is three position components, three rotation components,
    /// then the category byte. Deserialize reads each component as an Int16, so a record is 13
    /// bytes in little-endian order. SequenceId is not included.
    /// </summary>
    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                DataCompressor.V3Compressed position = DataCompressor.CompressVector3(Position, DataCompressor.CompressionType.MachinePosition);
                // Only x, y and z of the rotation are stored, and DecompressQuaternion rebuilds
                // the quaternion from these.
                DataCompressor.Q3Compressed rotation = DataCompressor.CompressQuaternion(Rotation, DataCompressor.CompressionType.MachineRotation);
                writer.Write(position.x);
                writer.Write(position.y);
                writer.Write(position.z);
                writer.Write(rotation.x);
                writer.Write(rotation.y);
                writer.Write(rotation.z);
                // Category must fit in one byte to survive the round trip.
                writer.Write((byte)Category);
                return stream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                DataCompressor.V3Compressed position = new DataCompressor.V3Compressed();
                DataCompressor.Q3Compressed rotation = new DataCompressor.Q3Compressed();
                // Fewer than 13 bytes makes BinaryReader throw EndOfStreamException.
                position.x = reader.ReadInt16();
                position.y = reader.ReadInt16();
                position.z = reader.ReadInt16();
                rotation.x = reader.ReadInt16();
                rotation.y = reader.ReadInt16();
                rotation.z = reader.ReadInt16();
                Position = DataCompressor.DecompressVector3(position, DataCompressor.CompressionType.MachinePosition);
                Rotation = DataCompressor.DecompressQuaternion(rotation, DataCompressor.CompressionType.MachineRotation);
                Category = (TowerSlot)reader.ReadByte();
            }
        }
    }
}
