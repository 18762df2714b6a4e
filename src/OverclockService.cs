/*
 * The clock cycles each player was awarded in the battle, as the game server counts them; the
 * local player's award is confirmed separately.
 */
using System;
using System.Collections.Generic;

internal sealed class OverclockService
{
    readonly Dictionary<int, float> _cycles = new Dictionary<int, float>();
    Action<int, float, bool> _onAwarded = delegate { };

    public void AddAwardListener(Action<int, float, bool> listener)
    {
        _onAwarded += listener;
    }

    public void wag(int playerId, float cycles, bool confirmed)
    {
        _cycles[playerId] = cycles;
        _onAwarded(playerId, cycles, confirmed);
    }

    public float GetCycles(int playerId)
    {
        float cycles;
        return _cycles.TryGetValue(playerId, out cycles) ? cycles : 0f;
    }
}
