/*
 * The tracker of the garage slots used, which the mothership's root builds at its start; the
 * code asks nothing of it.
 */
internal sealed class GargeSlotsUsedTracker
{
}
