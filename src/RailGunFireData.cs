/*
 * The fire state of another player's rail gun as the game server passes it on: whose gun, which
 * of its weapons, whether it idles, charges or is charged, and the player whose charge it times
 * (delay).
 */
using System.IO;

internal sealed class RailGunFireData : SerializableData
{
    public int ownerId;
    public int weaponId;
    public FireTimingController.FireState fireState;
    public int delay;

    public RailGunFireData(int ownerId, int weaponId, FireTimingController.FireState fireState, int delay)
    {
        this.ownerId = ownerId;
        this.weaponId = weaponId;
        this.fireState = fireState;
        this.delay = delay;
    }

    public RailGunFireData(byte[] data) : base(data)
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
                writer.Write((int)fireState);
                writer.Write(delay);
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
                fireState = (FireTimingController.FireState)reader.ReadInt32();
                delay = reader.ReadInt32();
            }
        }
    }
}
