/*
 * A ping between a client and the game server: the time it was sent (lbs), the player it is
 * about (lbt) and the sequence number it travels under (lbu).
 */
using System.IO;

internal sealed class PingCommandData : SerializableData
{
    public float lbs;
    public int lbt;
    public int lbu;

    public PingCommandData(float time, int playerId)
    {
        lbs = time;
        lbt = playerId;
    }

    public PingCommandData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(lbs);
                writer.Write(lbt);
                writer.Write(lbu);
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
                lbs = reader.ReadSingle();
                lbt = reader.ReadInt32();
                lbu = reader.ReadInt32();
            }
        }
    }
}
