/// <summary>
/// Plain data holder pairing a numeric Id with a Name; it has no behaviour.
/// </summary>
internal sealed class CubeTypeRecord
{
    public uint Id;
    public string Name;
}
