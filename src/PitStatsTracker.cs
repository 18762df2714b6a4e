/*
 * The player statistics of the Pit: each player's score as the Pit's leaderboard updates, and
 * ranges of the leaderboard by score. It also tells the battle's event stream of kill streaks: a
 * killer's streak growing and a streak ended by its holder's death.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Svelto.IoC;

internal sealed class PitStatsTracker : IPlayerStatsTracker
{
    Action<int> _onScore = delegate { };
    Action<int, string> _onName = delegate { };
    Action<int, int> _onRange = delegate { };
    readonly Dictionary<int, uint> _scores = new Dictionary<int, uint>();

    [Inject]
    internal ActionBridge Names { private get; set; }

    public event Action<int> onProtonTransferBegan = delegate { };
    public event Action<int, uint> onReductionBeamPopped = delegate { };
    public event Action<int> onBaseCharged = delegate { };

    /// <summary>
    /// A killer's streak grew to the given count.
    /// </summary>
    public void __ne346f92d7eefd2cbe245505a(int killerId, uint streak)
    {
        onReductionBeamPopped(killerId, streak);
    }

    /// <summary>
    /// A player on a streak was destroyed.
    /// </summary>
    public void __n45e47b0516112f7a49a7f081(int victimId)
    {
        onBaseCharged(victimId);
    }

    public void AddScoreListener(Action<int> listener) { _onScore += listener; }
    public void RemoveScoreListener(Action<int> listener) { _onScore -= listener; }
    public void AddNameListener(Action<int, string> listener) { _onName += listener; }
    public void RemoveNameListener(Action<int, string> listener) { _onName -= listener; }
    public void AddRangeListener(Action<int, int> listener) { _onRange += listener; }
    public void RemoveRangeListener(Action<int, int> listener) { _onRange -= listener; }

    /// <summary>
    /// A player's score on the leaderboard.
    /// </summary>
    public void SetScore(int playerId, uint score)
    {
        _scores[playerId] = score;
        _onScore(playerId);
    }

    public void RequestRange(int start, int end)
    {
        List<int> ranked = _scores.OrderByDescending(entry => entry.Value).Select(entry => entry.Key).ToList();
        int last = Math.Min(end, ranked.Count);
        for (int i = start; i < last; i++)
        {
            _onName(ranked[i], Names.GetName(ranked[i]));
        }
        _onRange(start, last);
    }
}
