/*
 * The damage the weapons deal. The battle's composition root makes it; nothing in the code asks it
 * for anything yet.
 */
internal sealed class DamageBuilder
{
}
