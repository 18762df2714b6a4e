/*
 * The state of another player's nano beam as the game server passes it on: whose beam, which of
 * its weapons, whether it started or stopped and whether it has a target.
 */
using System.IO;

internal sealed class NanoBeamStateData : SerializableData
{
    public int ownerId;
    public int weaponId;
    public bool started;
    public bool stopped;
    public bool hasTarget;

    public NanoBeamStateData(int ownerId, int weaponId, bool started, bool stopped, bool hasTarget)
    {
        this.ownerId = ownerId;
        this.weaponId = weaponId;
        this.started = started;
        this.stopped = stopped;
        this.hasTarget = hasTarget;
    }

    public NanoBeamStateData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(ownerId);
                writer.Write(weaponId);
                writer.Write(started);
                writer.Write(stopped);
                writer.Write(hasTarget);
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
                ownerId = reader.ReadInt32();
                weaponId = reader.ReadInt32();
                started = reader.ReadBoolean();
                stopped = reader.ReadBoolean();
                hasTarget = reader.ReadBoolean();
            }
        }
    }
}
