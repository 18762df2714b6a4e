/// <summary>
/// A value type grouping a slot, a lane, a tick and a ModifierType target, all set together by its
/// constructor.
/// </summary>
internal struct SpawnSlot
{
    public int slot;
    public int lane;
    public uint tick;
    public ModifierType target;

    public SpawnSlot(int slot, int lane, uint tick, ModifierType target)
    {
        this.slot = slot;
        this.lane = lane;
        this.tick = tick;
        this.target = target;
    }
}
