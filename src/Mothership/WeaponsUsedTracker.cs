/*
 * The tracker of the weapons used, which the mothership's root builds at its start; the code asks
 * nothing of it.
 */
namespace Mothership
{
    internal sealed class WeaponsUsedTracker
    {
    }
}
