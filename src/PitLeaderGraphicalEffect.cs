/*
 * The effect that marks the leader of the Pit. The battle's composition root makes it; nothing in
 * the code asks it for anything yet.
 */
internal sealed class PitLeaderGraphicalEffect
{
}
