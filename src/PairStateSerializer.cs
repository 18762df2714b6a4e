/*
 * Holds two indices and converts them to and from two bytes, the first index and then the second.
 */
using System.IO;

internal sealed class PairStateSerializer : SerializableData
{
    public int firstIndex = -1;
    public int secondIndex = -1;

    public PairStateSerializer(int firstIndex, int secondIndex)
    {
        this.firstIndex = firstIndex;
        this.secondIndex = secondIndex;
    }

    public PairStateSerializer(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Each index keeps only its low eight bits, so the default -1 reads back as 255
                // rather than -1.
                binaryWriter.Write((byte)firstIndex);
                binaryWriter.Write((byte)secondIndex);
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
                // Bytes are read in write order; swapping these two lines would swap the indices.
                firstIndex = binaryReader.ReadByte();
                secondIndex = binaryReader.ReadByte();
            }
        }
    }
}
