/*
 * The clock cycles each player has been awarded in the battle, as the game server reports them
 * (the local player's award is confirmed separately), and the overclock level they reach. A
 * player's level is the highest whose required clock cycles the total meets; on reaching a higher
 * level the level's data goes out to the player's cubes and effects. Listeners hear each award
 * (how many cycles it added and how far the player is on the way to the next level) and each
 * level-up. The levels come from the overclocker data loaded with the game.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class OverclockService : ComponentBase2
{
    readonly Dictionary<int, float> _cycles = new Dictionary<int, float>();
    readonly Dictionary<int, uint> _levels = new Dictionary<int, uint>();
    readonly List<uint> _levelIds = new List<uint>();
    Action<int, float, float, bool> _onAwarded = delegate { };
    Action<int, uint> _onLevelUp = delegate { };

    [Inject]
    internal OverclockerLevelRepository Levels { private get; set; }

    [Inject]
    internal OverclockerLevelEvents LevelEvents { private get; set; }

    [Inject]
    internal IServiceRequestFactory Requests { private get; set; }

    public void OnDependenciesInjected()
    {
        Requests.Create<OverclockerRequest>().SetAnswer(new ServiceAnswer<Dictionary<uint, OverclockerLevelData>>(OnLevelsLoaded)).Execute();
    }

    public void AddAwardListener(Action<int, float, float, bool> listener)
    {
        _onAwarded += listener;
    }

    public void AddLevelUpListener(Action<int, uint> listener)
    {
        _onLevelUp += listener;
    }

    /// <summary>
    /// The total clock cycles a player has been awarded, and whether the server confirmed it.
    /// </summary>
    public void wag(int playerId, float cycles, bool confirmed)
    {
        float added = cycles - GetCycles(playerId);
        _cycles[playerId] = cycles;
        uint level = GetLevel(playerId);
        uint reached = LevelFor(cycles);
        if (reached > level)
        {
            _levels[playerId] = reached;
            LevelEvents.Notify(playerId, reached, Levels.GetLevel(reached));
            _onLevelUp(playerId, reached);
        }
        _onAwarded(playerId, added, GetProgress(playerId), confirmed);
    }

    public float GetCycles(int playerId)
    {
        float cycles;
        return _cycles.TryGetValue(playerId, out cycles) ? cycles : 0f;
    }

    public uint GetLevel(int playerId)
    {
        uint level;
        return _levels.TryGetValue(playerId, out level) ? level : 0u;
    }

    /// <summary>
    /// How far the player is from its level to the next, 0 to 1; 1 at the top level.
    /// </summary>
    public float GetProgress(int playerId)
    {
        uint level = GetLevel(playerId);
        int next = _levelIds.IndexOf(level) + 1;
        if (next >= _levelIds.Count)
        {
            return _levelIds.Count == 0 ? 0f : 1f;
        }
        float from = level == 0u ? 0f : Levels.GetLevel(level).clockCyclesRequired;
        float to = Levels.GetLevel(_levelIds[next]).clockCyclesRequired;
        return to > from ? UnityEngine.Mathf.Clamp01((GetCycles(playerId) - from) / (to - from)) : 1f;
    }

    uint LevelFor(float cycles)
    {
        uint reached = 0u;
        for (int i = 0; i < _levelIds.Count; i++)
        {
            if (cycles >= Levels.GetLevel(_levelIds[i]).clockCyclesRequired)
            {
                reached = _levelIds[i];
            }
        }
        return reached;
    }

    void OnLevelsLoaded(Dictionary<uint, OverclockerLevelData> levels)
    {
        Levels.SetLevels(levels);
        _levelIds.Clear();
        _levelIds.AddRange(levels.Keys);
        _levelIds.Sort();
    }
}
