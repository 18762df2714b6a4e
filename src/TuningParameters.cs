/// <summary>
/// Plain settings holder in which Scale and Weight default to 1 and Index defaults to 0.
/// </summary>
internal sealed class TuningParameters
{
    public int Index;
    public uint Seed = 3950293873u;
    public float Scale = 1f;
    public float Weight = 1f;
}
