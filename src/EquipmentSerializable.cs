/*
 * A warning the game server gives the player, named by its operation code; the code picks the
 * title and text shown.
 */
using System.IO;

internal sealed class EquipmentSerializable : SerializableData
{
    public ServerOperationCode Mode;

    public EquipmentSerializable(ServerOperationCode mode)
    {
        Mode = mode;
    }

    public EquipmentSerializable(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((int)Mode);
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
                Mode = (ServerOperationCode)reader.ReadInt32();
            }
        }
    }
}
