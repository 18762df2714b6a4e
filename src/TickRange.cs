/// <summary>
/// Holds a start and an end tick as two public uint fields.
/// </summary>
sealed class TickRange
{
    public uint startTick;
    public uint endTick;
}
