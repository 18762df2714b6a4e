/*
 * A protonium core dropped: the player that carried it.
 */
using System.IO;

internal sealed class ItemRequestData : SerializableData
{
    public int Item;

    public ItemRequestData(int item)
    {
        Item = item;
    }

    public ItemRequestData(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(Item);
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
                Item = reader.ReadInt32();
            }
        }
    }
}
