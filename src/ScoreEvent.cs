/*
 * One player's in-game stat as the game server updates it, with the player's score.
 */
using System.IO;

internal sealed class ScoreEvent : SerializableData
{
    int playerId;
    InGameStatId statId;
    uint statValue;
    uint score;

    public ScoreEvent(int playerId, InGameStatId statId, uint statValue, uint score)
    {
        this.playerId = playerId;
        this.statId = statId;
        this.statValue = statValue;
        this.score = score;
    }

    public ScoreEvent(byte[] data) : base(data)
    {
    }

    public int GetPlayerId()
    {
        return playerId;
    }

    public InGameStatId GetStatId()
    {
        return statId;
    }

    public uint GetStatValue()
    {
        return statValue;
    }

    public uint GetScore()
    {
        return score;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(playerId);
                writer.Write((int)statId);
                writer.Write(statValue);
                writer.Write(score);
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
                statId = (InGameStatId)reader.ReadInt32();
                statValue = reader.ReadUInt32();
                score = reader.ReadUInt32();
            }
        }
    }
}
