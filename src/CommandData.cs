/*
 * The game server's confirmation of the clock cycles awarded to a player.
 */
using System.IO;

internal sealed class CommandData : SerializableData
{
    public int playerId;
    public float cycles;

    public CommandData(int playerId, float cycles)
    {
        this.playerId = playerId;
        this.cycles = cycles;
    }

    public CommandData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(playerId);
                writer.Write(cycles);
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
                playerId = reader.ReadInt32();
                cycles = reader.ReadSingle();
            }
        }
    }
}
