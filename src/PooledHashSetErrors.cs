/*
 * The messages of the exceptions PooledHashSet throws.
 */
internal static class PooledHashSetErrors
{
    public static readonly string acgf = "The set was changed during enumeration.";

    public static readonly string acgj = "The set cannot grow any larger.";

    public static readonly string acgk = "The load factor must lie between 0.25 and 0.95.";
}
