/*
 * The capture zones of the battle map. The battle's composition root makes it; nothing in the code
 * asks it for anything yet.
 */
internal sealed class CaptureZoneTracker
{
}
