/*
 * The item a PrefixedName entry carries beside its name and weight; the entry only holds it.
 */
internal sealed class ItemData2
{
}
