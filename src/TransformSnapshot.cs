/*
 * Position, velocity, flags and a colour packed into a small binary record: six compressed
 * coordinates, one flag byte and three colour bytes. Deserialize reads them back in the same
 * order.
 */
using System.IO;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class TransformSnapshot : SerializableData
{
    public Vector3 Position;

    public Vector3 Velocity;

    public int Flags;

    public Byte3 Color;

    public TransformSnapshot(Vector3 a, Vector3 b, int c, Byte3 d)
    {
        Position = a;
        Velocity = b;
        Flags = c;
        Color = d;
    }

    public TransformSnapshot(byte[] a)
        : base(a)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Velocity uses the same MachinePosition compression type as position, and
                // Deserialize must pass that same type to invert each value.
                binaryWriter.Write(DataCompressor.CompressFloat(Position.x, DataCompressor.CompressionType.MachinePosition));
                binaryWriter.Write(DataCompressor.CompressFloat(Position.y, DataCompressor.CompressionType.MachinePosition));
                binaryWriter.Write(DataCompressor.CompressFloat(Position.z, DataCompressor.CompressionType.MachinePosition));
                binaryWriter.Write(DataCompressor.CompressFloat(Velocity.x, DataCompressor.CompressionType.MachinePosition));
                binaryWriter.Write(DataCompressor.CompressFloat(Velocity.y, DataCompressor.CompressionType.MachinePosition));
                binaryWriter.Write(DataCompressor.CompressFloat(Velocity.z, DataCompressor.CompressionType.MachinePosition));
                // Only the low 8 bits of Flags survive; for example, 300 is written as 44 and read
                // back as 44.
                binaryWriter.Write((byte)Flags);
                binaryWriter.Write(Color.x);
                binaryWriter.Write(Color.y);
                binaryWriter.Write(Color.z);
                return memoryStream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] a)
    {
        using (MemoryStream memoryStream = new MemoryStream(a))
        {
            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
            {
                // Each value is read back as a signed 16-bit integer in the order written:
                // position x, y, z, then velocity x, y, z.
                Position.x = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                Position.y = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                Position.z = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                Velocity.x = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                Velocity.y = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                Velocity.z = DataCompressor.DecompressFloat(binaryReader.ReadInt16(), DataCompressor.CompressionType.MachinePosition);
                // The flag byte widens to an int from 0 to 255, so negative or larger flags do not
                // round-trip.
                Flags = (int)binaryReader.ReadByte();
                Color.x = binaryReader.ReadByte();
                Color.y = binaryReader.ReadByte();
                Color.z = binaryReader.ReadByte();
            }
        }
    }
}
