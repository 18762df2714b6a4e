/*
 * The value a KeyedEntry carries beside its key; the entry only holds and hands it back.
 */
internal sealed class Payload
{
}
