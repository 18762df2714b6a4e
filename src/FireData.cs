/*
 * The surrender vote timings the game server sets: the warm-up before the first vote, the
 * interval between votes, the number of votes in a batch and the length of a vote.
 */
using System.IO;

internal sealed class FireData : SerializableData
{
    public int warmupDuration;
    public int intervalDuration;
    public int batchSize;
    public int totalDuration;

    public FireData(int warmup, int interval, int batch, int total)
    {
        warmupDuration = warmup;
        intervalDuration = interval;
        batchSize = batch;
        totalDuration = total;
    }

    public FireData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(warmupDuration);
                writer.Write(intervalDuration);
                writer.Write(batchSize);
                writer.Write(totalDuration);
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
                warmupDuration = reader.ReadInt32();
                intervalDuration = reader.ReadInt32();
                batchSize = reader.ReadInt32();
                totalDuration = reader.ReadInt32();
            }
        }
    }
}
