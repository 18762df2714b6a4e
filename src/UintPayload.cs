/*
 * Wraps one uint and serialises it as a single byte, so only values 0 to 255 round-trip.
 */
using PlayerIOClient;
using Services.Web.PlayerIO;
using System.IO;
using Svelto.ServiceLayer;

internal sealed class UintPayload : SerializableData
{
    private uint value;

    public UintPayload(uint a)
    {
        SetValue(a);
    }

    public UintPayload(byte[] a)
        : base(a)
    {
    }

    public uint GetValue()
    {
        return value;
    }

    private void SetValue(uint a)
    {
        value = a;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Convert.ToByte throws OverflowException for values above 255 rather than
                // truncating.
                binaryWriter.Write(System.Convert.ToByte(GetValue()));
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
                // Reads one byte and widens it, so C8 gives 200.
                SetValue(System.Convert.ToUInt32(binaryReader.ReadByte()));
            }
        }
    }
}
