/*
 * A player's vote in a surrender vote: for or against.
 */
using System.IO;

internal sealed class SurrenderVoteEvent : SerializableData
{
    public bool surrender;

    public SurrenderVoteEvent(bool surrender)
    {
        this.surrender = surrender;
    }

    public SurrenderVoteEvent(byte[] data) : base(data)
    {
    }

    public override byte[] Serialize()
    {
        return new byte[] { (byte)(surrender ? 1 : 0) };
    }

    public override void Deserialize(byte[] data)
    {
        surrender = data.Length > 0 && data[0] == 1;
    }
}
