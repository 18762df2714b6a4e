/*
 * A player's changed controls, sent to the game server: the player, the steering and forward
 * axes, up and down, the headlight and whether an alignment rectifier charge was started. On the
 * wire: the player id, two floats and four flags.
 */
using System.IO;

internal sealed class CommandPayload : SerializableData
{
    public int playerId;
    public float horizontal;
    public float forward;
    public bool up;
    public bool down;
    public bool light;
    public bool charge;

    public CommandPayload(int playerId, TuningData axes, AlignmentRectifierInput rectifier)
    {
        this.playerId = playerId;
        horizontal = axes.Min;
        forward = axes.Max;
        up = axes.Enabled;
        down = axes.Locked;
        light = axes.Visible;
        charge = rectifier.charge;
    }

    public CommandPayload(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(playerId);
                writer.Write(horizontal);
                writer.Write(forward);
                writer.Write(up);
                writer.Write(down);
                writer.Write(light);
                writer.Write(charge);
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
                horizontal = reader.ReadSingle();
                forward = reader.ReadSingle();
                up = reader.ReadBoolean();
                down = reader.ReadBoolean();
                light = reader.ReadBoolean();
                charge = reader.ReadBoolean();
            }
        }
    }
}
