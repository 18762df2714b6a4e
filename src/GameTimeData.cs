/*
 * Wraps a single float for binary transfer: Serialize writes its four bytes with a BinaryWriter
 * and Deserialize reads them back, while the byte-array constructor hands the bytes to the base
 * class.
 */
using System.IO;

sealed class GameTimeData : SerializableData
{
    public float floatValue;

    public GameTimeData(byte[] bbocBytes) : base(bbocBytes)
    {
    }

    public GameTimeData(float value)
    {
        floatValue = value;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream out_stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(out_stream))
        {
            writer.Write(floatValue);
            return out_stream.ToArray();
        }
    }

    public override void Deserialize(byte[] bbocBytes)
    {
        using (MemoryStream in_stream = new MemoryStream(bbocBytes))
        using (BinaryReader reader = new BinaryReader(in_stream))
        {
            // Reads only the first four bytes; a shorter array makes BinaryReader throw
            // EndOfStreamException.
            floatValue = reader.ReadSingle();
        }
    }
}
