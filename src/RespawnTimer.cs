/*
 * The local player's respawn wait. It starts when the game server says how long the local player
 * must wait before respawning (the same notice that shows the wait on the HUD) and runs down
 * frame by frame. A respawn that comes before the wait is over is held back and carried out once
 * it is; another player's respawn is never held back.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class RespawnTimer : ITickable, IInjectable
{
    float _remaining;
    readonly List<Action> _held = new List<Action>();

    [Inject]
    internal EventBus GameEvents { private get; set; }

    [Inject]
    internal TargetAssignments Players { private get; set; }

    public void OnDependenciesInjected()
    {
        GameEvents.AddCountListener(OnWaitStarted);
    }

    public bool IsWaiting()
    {
        return _remaining > 0f;
    }

    public void WhenReady(int playerId, Action respawn)
    {
        if (Players.IsPlayerSlot(playerId) && IsWaiting())
        {
            _held.Add(respawn);
        }
        else
        {
            respawn();
        }
    }

    public void Tick(float deltaSec)
    {
        if (_remaining <= 0f)
        {
            return;
        }
        _remaining -= deltaSec;
        if (_remaining <= 0f)
        {
            _remaining = 0f;
            Action[] held = _held.ToArray();
            _held.Clear();
            foreach (Action respawn in held)
            {
                respawn();
            }
        }
    }

    void OnWaitStarted(int slot, int seconds)
    {
        if (Players.IsPlayerSlot(slot))
        {
            _remaining = seconds;
        }
    }
}
