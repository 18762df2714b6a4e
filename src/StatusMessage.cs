/*
 * Holds a single status value and serializes it as exactly one byte.
 */
using System.IO;

sealed class StatusMessage : SerializableData
{
    int statusValue;

    public StatusMessage(int value)
    {
        SetStatusValue(value);
    }

    public StatusMessage(byte[] data) : base(data)
    {
    }

    public int GetStatusValue()
    {
        return statusValue;
    }

    void SetStatusValue(int value)
    {
        statusValue = value;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // Only the low byte is written, so 300 becomes 44 and -1 becomes 255; only values
                // 0 to 255 round-trip unchanged.
                writer.Write((byte)GetStatusValue());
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
                // ReadByte gives a value from 0 to 255 and throws EndOfStreamException when data
                // is empty.
                SetStatusValue(reader.ReadByte());
            }
        }
    }
}
