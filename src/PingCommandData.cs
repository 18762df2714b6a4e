/*
 * A ping between a client and the game server: the time it was sent (sendTime), the player it is
 * about (playerId) and the sequence number it travels under (lbu).
 */
using System.IO;

internal sealed class PingCommandData : SerializableData
{
    public float sendTime;
    public int playerId;
    public int lbu;

    public PingCommandData(float time, int playerId)
    {
        sendTime = time;
        this.playerId = playerId;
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
                writer.Write(sendTime);
                writer.Write(playerId);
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
                sendTime = reader.ReadSingle();
                playerId = reader.ReadInt32();
                lbu = reader.ReadInt32();
            }
        }
    }
}
