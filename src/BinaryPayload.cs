/// <summary>
/// Plain holder for a single raw byte array, with no behaviour.
/// </summary>
internal sealed class BinaryPayload
{
    public byte[] payload;
}
