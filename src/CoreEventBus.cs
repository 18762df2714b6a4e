/*
 * The protonium core's events in a battle: the notice before a core spawns, the core spawning at
 * a place, a player picking it up or dropping it, the core despawning, and a megabot spawned with
 * it. Commands for the game server's core events raise them; the shields, the audio and the
 * listeners of the battle subscribe.
 */
using System;
using UnityEngine;
using Svelto.IoC;

internal sealed class CoreEventBus
{
    Action _onPreSpawnNotice = delegate { };
    Action _onPreSpawn = delegate { };
    Action<Vector3> _onCoreAppeared = delegate { };
    Action<Vector3> _onCoreSpawned = delegate { };
    Action<int> _onCoreTaken = delegate { };
    Action<int, int> _onOpBotSpawned = delegate { };
    Action<Vector3> _onDropped = delegate { };
    Action<int> _onPickedUp = delegate { };
    Action<Vector3> _onKilledByEnemy = delegate { };
    Action _onDespawned = delegate { };

    [Inject]
    internal TargetIndexTable Machines { private get; set; }

    [Inject]
    internal BodyLookup Bodies { private get; set; }

    public void AddOnPreSpawnNotice(Action listener) { _onPreSpawnNotice += listener; }
    public void RemoveOnPreSpawnNotice(Action listener) { _onPreSpawnNotice -= listener; }
    public void AddOnCoreAppeared(Action<Vector3> listener) { _onCoreAppeared += listener; }
    public void RemoveOnCoreAppeared(Action<Vector3> listener) { _onCoreAppeared -= listener; }
    public void AddOnCoreTaken(Action<int> listener) { _onCoreTaken += listener; }
    public void RemoveOnCoreTaken(Action<int> listener) { _onCoreTaken -= listener; }
    public void AddOnCoreSpawned(Action<Vector3> listener) { _onCoreSpawned += listener; }
    public void RemoveOnCoreSpawned(Action<Vector3> listener) { _onCoreSpawned -= listener; }
    public void AddOnPreSpawn(Action listener) { _onPreSpawn += listener; }
    public void RemoveOnPreSpawn(Action listener) { _onPreSpawn -= listener; }
    public void AddOnOpBotSpawned(Action<int, int> listener) { _onOpBotSpawned += listener; }
    public void RemoveOnOpBotSpawned(Action<int, int> listener) { _onOpBotSpawned -= listener; }

    public void AddOnProtoniumCoreDropped(Action<Vector3> listener) { _onDropped += listener; }
    public void RemoveOnProtoniumCoreDropped(Action<Vector3> listener) { _onDropped -= listener; }
    public void AddOnProtoniumCorePickedUp(Action<int> listener) { _onPickedUp += listener; }
    public void RemoveOnProtoniumCorePickedUp(Action<int> listener) { _onPickedUp -= listener; }
    public void AddOnProtoniumCoreKilledByEnemy(Action<Vector3> listener) { _onKilledByEnemy += listener; }
    public void RemoveOnProtoniumCoreKilledByEnemy(Action<Vector3> listener) { _onKilledByEnemy -= listener; }
    public void AddOnProtoniumCoreDespawned(Action listener) { _onDespawned += listener; }
    public void RemoveOnProtoniumCoreDespawned(Action listener) { _onDespawned -= listener; }

    /// <summary>
    /// A core is about to spawn.
    /// </summary>
    public void RaisePreSpawn()
    {
        _onPreSpawnNotice();
        _onPreSpawn();
    }

    /// <summary>
    /// A core spawned at that place, where it lies on the ground until it is picked up.
    /// </summary>
    public void RaiseCoreSpawned(Vector3 position)
    {
        _onCoreAppeared(position);
        _onCoreSpawned(position);
        _onDropped(position);
    }

    /// <summary>
    /// A player picked the core up.
    /// </summary>
    public void RaiseCorePickedUp(int playerId)
    {
        _onCoreTaken(playerId);
        _onPickedUp(playerId);
    }

    /// <summary>
    /// The player carrying the core dropped it where the machine stands.
    /// </summary>
    public void RaiseCoreDropped(int playerId)
    {
        Rigidbody body = Bodies.GetRigidbody(TargetType.Player, Machines.GetExtra(TargetType.Player, playerId));
        _onDropped(body.position);
    }

    /// <summary>
    /// A player spawned a megabot with the core.
    /// </summary>
    public void RaiseOpBotSpawned(int playerId, int megabotId)
    {
        _onOpBotSpawned(playerId, megabotId);
    }

    public void RaiseProtoniumCoreDespawned()
    {
        _onDespawned();
    }
}
