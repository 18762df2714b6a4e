/// <summary>
/// Pairs a stat id with an unsigned amount; both are set only by the constructor and read through
/// getters.
/// </summary>
internal struct StatEntry
{
    InGameStatId _statId;
    uint _amount;

    public StatEntry(InGameStatId statId, uint amount)
    {
        _statId = statId;
        _amount = amount;
    }

    public InGameStatId GetStatId()
    {
        return _statId;
    }

    public uint GetAmount()
    {
        return _amount;
    }
}
