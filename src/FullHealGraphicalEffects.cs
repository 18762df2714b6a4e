/*
 * The effects of a full heal in the Pit. The battle's composition root makes it; nothing in the
 * code asks it for anything yet.
 */
internal sealed class FullHealGraphicalEffects
{
}
