/*
 * Holds a single uint as a serializable payload. Serialize writes it with BinaryWriter as four
 * little-endian bytes, and Deserialize reads the first four bytes back with BinaryReader.
 */
using System.IO;

internal sealed class UintPacket : SerializableData
{
    private uint value;

    public UintPacket(uint source)
    {
        SetValue(source);
    }

    public UintPacket(byte[] source) : base(source)
    {
    }

    public uint GetValue()
    {
        return value;
    }

    private void SetValue(uint source)
    {
        this.value = source;
    }

    public override byte[] Serialize()
    {
        using (var memoryStream = new MemoryStream())
        {
            using (var binaryWriter = new BinaryWriter(memoryStream))
            {
                binaryWriter.Write(GetValue());

                // The stream is copied while still open, after the writer has put the four bytes
                // into it.
                return memoryStream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] source)
    {
        using (var memoryStream = new MemoryStream(source))
        {
            using (var binaryReader = new BinaryReader(memoryStream))
            {
                // Input shorter than four bytes makes ReadUInt32 throw EndOfStreamException, and
                // any bytes past the first four are ignored.
                SetValue(binaryReader.ReadUInt32());
            }
        }
    }
}
