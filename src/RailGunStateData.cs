/*
 * The charge state of one of the local player's rail guns as it goes to the other players: the
 * shooter's machine (shooterId), the player (playerId), the gun's cell (weaponCell) and whether it idles, charges or
 * is charged (state). It goes out as the game server passes it on (RailGunFireData).
 */
using System.IO;

internal sealed class RailGunStateData : SerializableData
{
    public int shooterId;
    public int playerId;
    public Byte3 weaponCell;
    public FireTimingController.FireState state;

    public RailGunStateData(int shooterId, int playerId, Byte3 weaponCell, FireTimingController.FireState state)
    {
        this.shooterId = shooterId;
        this.playerId = playerId;
        this.weaponCell = weaponCell;
        this.state = state;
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
                writer.Write(shooterId);
                writer.Write((int)weaponCell.GridKey());
                writer.Write((int)state);
                writer.Write(playerId);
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
                shooterId = reader.ReadInt32();
                weaponCell = Byte3.KeyGrid(reader.ReadInt32());
                state = (FireTimingController.FireState)reader.ReadInt32();
                playerId = reader.ReadInt32();
            }
        }
    }
}
