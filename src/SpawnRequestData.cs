/*
 * The network message that a player starts building: it carries the id of the owner the build
 * bonus is registered for.
 */
using System.IO;

internal sealed class SpawnRequestData : SerializableData
{
    int ownerId;

    public SpawnRequestData(byte[] data) : base(data)
    {
    }

    public int GetOwnerId()
    {
        return ownerId;
    }

    public override void Deserialize(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                ownerId = reader.ReadInt32();
            }
        }
    }
}
