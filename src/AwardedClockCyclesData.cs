/*
 * The clock cycles the game server awarded, player by player: the players' ids and, in the same
 * order, what each was awarded.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class AwardedClockCyclesData : SerializableData
{
    public List<int> playerIds = new List<int>();
    public List<float> awardedCycles = new List<float>();

    public AwardedClockCyclesData(List<int> playerIds, List<float> awarded)
    {
        this.playerIds = playerIds;
        awardedCycles = awarded;
    }

    public AwardedClockCyclesData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(playerIds.Count);
                for (int i = 0; i < playerIds.Count; i++)
                {
                    writer.Write(playerIds[i]);
                    writer.Write(awardedCycles[i]);
                }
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
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    playerIds.Add(reader.ReadInt32());
                    awardedCycles.Add(reader.ReadSingle());
                }
            }
        }
    }
}
