/*
 * A record of twelve values as the server sends them: the answer of the wallet request, kept by
 * the overclocker level repository as its level group.
 */
internal sealed class TwelveValueRecord
{
    public const int Count = 12;

    public readonly uint[] Values;

    public TwelveValueRecord(uint[] values)
    {
        Values = values;
    }
}
