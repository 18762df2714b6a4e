/*
 * A network event that carries one number: the player, team or target the event is about (the
 * spotted enemy, the player whose game guid was validated, the team that won or lost).
 */
using System.IO;

internal sealed class EnemySpottedEvent : SerializableData
{
    public int playerIndex;

    public EnemySpottedEvent(int value)
    {
        playerIndex = value;
    }

    public EnemySpottedEvent(byte[] data) : base(data)
    {
    }

    public int PlayerIndex
    {
        get { return playerIndex; }
    }

    public int missionInfo
    {
        get { return playerIndex; }
    }

    public override byte[] Serialize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(playerIndex);
                return stream.ToArray();
            }
        }
    }

    public override void Deserialize(byte[] data)
    {
        if (data.Length < 4)
        {
            return;
        }
        using (MemoryStream stream = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                playerIndex = reader.ReadInt32();
            }
        }
    }
}
