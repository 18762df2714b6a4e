/*
 * A Pit leaderboard update from the game server: who killed whom, the killer's score and kill
 * streak, and who leads the Pit now.
 */
using System.IO;

internal sealed class PitLeaderBoardData : SerializableData
{
    int killerId;
    uint killerScore;
    uint killerStreak;
    int victimId;
    int leaderId;

    public PitLeaderBoardData(int killerId, uint killerScore, uint killerStreak, int victimId, int leaderId)
    {
        this.killerId = killerId;
        this.killerScore = killerScore;
        this.killerStreak = killerStreak;
        this.victimId = victimId;
        this.leaderId = leaderId;
    }

    public PitLeaderBoardData(byte[] data) : base(data)
    {
    }

    public int GetKillerId()
    {
        return killerId;
    }

    public uint GetKillerScore()
    {
        return killerScore;
    }

    public uint GetKillerStreak()
    {
        return killerStreak;
    }

    public int GetVictimId()
    {
        return victimId;
    }

    public int GetLeaderId()
    {
        return leaderId;
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(killerId);
                writer.Write(killerScore);
                writer.Write(killerStreak);
                writer.Write(victimId);
                writer.Write(leaderId);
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
                killerId = reader.ReadInt32();
                killerScore = reader.ReadUInt32();
                killerStreak = reader.ReadUInt32();
                victimId = reader.ReadInt32();
                leaderId = reader.ReadInt32();
            }
        }
    }
}
