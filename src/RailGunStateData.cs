/*
 * The charge state of one of the local player's rail guns as it goes to the other players: the
 * shooter's machine (fby), the player (fbz), the gun's cell (fca) and whether it idles, charges or
 * is charged (fcb). It goes out as the game server passes it on (RailGunFireData).
 */
using System.IO;

internal sealed class RailGunStateData : SerializableData
{
    public int fby;
    public int fbz;
    public Byte3 fca;
    public FireTimingController.FireState fcb;

    public RailGunStateData(int shooterId, int playerId, Byte3 weaponCell, FireTimingController.FireState state)
    {
        fby = shooterId;
        fbz = playerId;
        fca = weaponCell;
        fcb = state;
    }

    public RailGunStateData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(fby);
                writer.Write((int)fca.GridKey());
                writer.Write((int)fcb);
                writer.Write(fbz);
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
                fby = reader.ReadInt32();
                fca = Byte3.KeyGrid(reader.ReadInt32());
                fcb = (FireTimingController.FireState)reader.ReadInt32();
                fbz = reader.ReadInt32();
            }
        }
    }
}
