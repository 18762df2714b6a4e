/*
 * Passes the map pings the game server relays on to the map ping engine.
 */
using System;
using Simulation;
using UnityEngine;

internal sealed class ActionService
{
    Action<Vector3, PingType, int> _onPing = delegate { };

    public void AddOnPing(Action<Vector3, PingType, int> listener)
    {
        _onPing += listener;
    }

    public void RaisePing(Vector3 position, PingType pingType, int playerId)
    {
        _onPing(position, pingType, playerId);
    }
}
