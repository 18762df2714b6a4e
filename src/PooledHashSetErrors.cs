/*
 * The messages of the exceptions PooledHashSet throws.
 */
internal static class PooledHashSetErrors
{
    public static readonly string SetChangedMessage = "The set was changed during enumeration.";

    public static readonly string SetFullMessage = "The set cannot grow any larger.";

    public static readonly string LoadFactorMessage = "The load factor must lie between 0.25 and 0.95.";
}
