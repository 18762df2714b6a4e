/*
 * Network message carrying a machine id with its tilt and roll, packed as three bytes. Deserialize
 * must read the fields in the same order that Serialize writes them.
 */
using System.IO;

internal sealed class MachineRotationMessage : SerializableData
{
    public int machineId;
    public float tilt;
    public float roll;

    public MachineRotationMessage(byte[] bytes) : base(bytes)
    {
    }

    public MachineRotationMessage(int _machineId, float _tilt, float _roll)
    {
        machineId = _machineId;
        tilt = _tilt;
        roll = _roll;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (var writer = new BinaryWriter(stream))
            {
                // Only the low 8 bits of the id are kept, so ids above 255 wrap around (257 is
                // sent as 1).
                writer.Write((byte)machineId);
                // Tilt and roll are each squeezed into one byte using the MachineRotation
                // compression settings, so values lose precision on the wire.
                writer.Write(DataCompressor.CompressFloatAsByte(tilt, DataCompressor.CompressionType.MachineRotation));
                writer.Write(DataCompressor.CompressFloatAsByte(roll, DataCompressor.CompressionType.MachineRotation));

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
                // The fields are read back in write order: id byte, tilt byte, roll byte.
                machineId = reader.ReadByte();
                tilt = DataCompressor.DecompressFloatAsByte(reader.ReadByte(), DataCompressor.CompressionType.MachineRotation);
                roll = DataCompressor.DecompressFloatAsByte(reader.ReadByte(), DataCompressor.CompressionType.MachineRotation);
            }
        }
    }

}
