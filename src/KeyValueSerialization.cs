/// <summary>
/// Generic key and value pair, marked serializable so it can be stored as plain fields.
/// </summary>
[System.Serializable]
public struct KeyValueSerialization<TKey, TVal>
{
    public TKey Key;

    public TVal Value;
}
