/*
 * Holds one index and converts it to and from a single byte.
 */
using System.IO;

internal sealed class IndexStateSerializer : SerializableData
{
    public int index = -1;

    public IndexStateSerializer(int index)
    {
        this.index = index;
    }

    public IndexStateSerializer(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // The cast keeps the low eight bits: the default -1 is written as 255 and reads
                // back as 255, and 300 reads back as 44.
                binaryWriter.Write((byte)index);
                return memoryStream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
            {
                index = binaryReader.ReadByte();
            }
        }
    }
}
