/*
 * The player statistics of an offline battle: only the local player plays, so the score is kept
 * here and a range of the leaderboard holds the local player alone.
 */
using System;
using Svelto.IoC;

internal sealed class OfflinePlayerStatsTracker : IPlayerStatsTracker
{
    Action<int> _onScore = delegate { };
    Action<int, string> _onName = delegate { };
    Action<int, int> _onRange = delegate { };

    [Inject]
    internal TargetAssignments Players { private get; set; }

    public void AddScoreListener(Action<int> listener) { _onScore += listener; }
    public void RemoveScoreListener(Action<int> listener) { _onScore -= listener; }
    public void AddNameListener(Action<int, string> listener) { _onName += listener; }
    public void RemoveNameListener(Action<int, string> listener) { _onName -= listener; }
    public void AddRangeListener(Action<int, int> listener) { _onRange += listener; }
    public void RemoveRangeListener(Action<int, int> listener) { _onRange -= listener; }

    public void RequestRange(int start, int end)
    {
        _onName(Players.GetPlayerSlot(), PlayerIOSession.GetInstance().GetUserId());
        _onRange(start, Math.Min(end, start + 1));
    }
}
