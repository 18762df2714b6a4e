/*
 * The surrender vote timings the game server sets: the warm-up before the first vote, the
 * interval between votes, the number of votes in a batch and the length of a vote.
 */
using System.IO;

internal sealed class FireData : SerializableData
{
    public int rmo;
    public int rmp;
    public int rmq;
    public int rmr;

    public FireData(int warmup, int interval, int batch, int total)
    {
        rmo = warmup;
        rmp = interval;
        rmq = batch;
        rmr = total;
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
                writer.Write(rmo);
                writer.Write(rmp);
                writer.Write(rmq);
                writer.Write(rmr);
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
                rmo = reader.ReadInt32();
                rmp = reader.ReadInt32();
                rmq = reader.ReadInt32();
                rmr = reader.ReadInt32();
            }
        }
    }
}
