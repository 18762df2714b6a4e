/// <summary>
/// Plain holder for two unsigned ids, with no behaviour of its own.
/// </summary>
internal sealed class NetworkIdPair
{
    public uint FirstId;
    public uint SecondId;
}
