/*
 * Announces the id the game server gave each player's machine, by the player's name.
 */
using System;

internal sealed class EventBusService
{
    Action<string, int> _onPlayerId = delegate { };

    public void AddPlayerIdListener(Action<string, int> listener)
    {
        _onPlayerId += listener;
    }

    public void RemovePlayerIdListener(Action<string, int> listener)
    {
        _onPlayerId -= listener;
    }

    public void NotifyPlayerId(string playerName, int playerId)
    {
        _onPlayerId(playerName, playerId);
    }
}
