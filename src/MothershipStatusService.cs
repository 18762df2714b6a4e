/*
 * A service of the garage that the cube placement rules are handed; nothing is asked of it yet.
 */
internal sealed class MothershipStatusService
{
}
