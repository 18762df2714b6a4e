/*
 * The leader of the Pit, as the server's leaderboard updates name it (the player id, -1 before
 * there is one).
 */
internal sealed class PitLeaderService
{
    int _leaderId = -1;

    public void SetLeader(int leaderId)
    {
        _leaderId = leaderId;
    }
}
