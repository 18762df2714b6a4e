/*
 * The statistics of the play session. The battle's composition root makes it; nothing in the code
 * asks it for anything yet.
 */
internal sealed class SessionStatsTracker
{
}
