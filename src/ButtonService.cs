/*
 * The hub of a battle's destruction and damage events: the listeners of each event, added and
 * removed by name. A machine's destruction reaches the listeners of destroyed machines and of
 * destroyed players, and is a kill by the player who last destroyed its cubes: the listeners of
 * kills are told the destroyed player and its killer, the destroyed player's kill streak ends, and
 * the killer's grows by the kill of the destroyed player. Destroyed cubes reach the listeners of
 * their kind of target (the local player, another player, a team base or a fusion tower) and those
 * of every destruction, which are told whether the destruction is of a team base's parts; the
 * cubes the hit only damaged reach the listeners of damage to that kind of target and of every
 * damage, and a hit on a player tells the listeners of damage done who shot whom; a kill the game
 * server confirms asks for its killer's heal. A machine built for a player in the battle reaches
 * the listeners of built machines, told that player's id as both ids.
 * The other events are raised by no code of the game: their listeners are only kept.
 */
using System;
using System.Collections.Generic;
using Svelto.DataStructures;
using UnityEngine;

internal sealed class ButtonService
{
    Action<int, int, FasterList<CubeData>, bool> _onCubesDestroyed = delegate { };
    Action<int, FasterList<CubeData>> _onLocalPlayerCubesDestroyed = delegate { };
    Action<int, int, FasterList<CubeData>> _onPlayerCubesDestroyed = delegate { };
    Action<int, int, FasterList<CubeData>> _onTeamBaseCubesDestroyed = delegate { };
    Action<int, int, FasterList<CubeData>> _onFusionTowerCubesDestroyed = delegate { };
    Action<int, int, FasterList<CubeData>> _onTeamBaseHit = delegate { };
    Action<int, int, FasterList<CubeData>> _onTowerHit = delegate { };
    Action<int, FasterList<CubeData>, bool> _onLocalPlayerDamaged = delegate { };
    Action<int, int, FasterList<CubeData>, bool> _onPlayerDamaged = delegate { };
    Action<int, int, FasterList<CubeData>, bool> _onTeamBaseDamaged = delegate { };
    Action<int, int, FasterList<CubeData>, bool> _onFusionTowerDamaged = delegate { };
    Action<int> _onMachineDestroyed = delegate { };
    Action<int> _onPlayerDestroyed = delegate { };
    Action<int, int, FasterList<CubeData>> _onCubesDamaged = delegate { };
    Action<int, FasterList<CubeData>> _onCubesHealed = delegate { };
    Action<int, int> _onDamageDone = delegate { };
    Action<int, int> _onHealRequested = delegate { };
    Action<int> _onTargetRemoved = delegate { };
    Action<int> _onStopRequested = delegate { };
    Action<int, int, FasterList<CubeData>, bool> _onTurnDone = delegate { };
    Action<int, int> _onStateChanged = delegate { };
    Action _onNewStage = delegate { };
    Action<int, int> _onEntityViewBuilt = delegate { };
    Action<int, int> _onKillStreakIncremented = delegate { };
    Action<int> _onKillStreakReset = delegate { };
    Action<int, int> _onSlotChanged = delegate { };
    Action _onPing = delegate { };
    Action<int> _onSpawnRequestComplete = delegate { };
    Dictionary<int, int> _lastShooters = new Dictionary<int, int>();
    Dictionary<int, int> _killStreaks = new Dictionary<int, int>();

    public void AddOnCubesDestroyed(Action<int, int, FasterList<CubeData>, bool> listener)
    {
        _onCubesDestroyed += listener;
    }

    public void AddLocalPlayerCubesDestroyedListener(Action<int, FasterList<CubeData>> listener)
    {
        _onLocalPlayerCubesDestroyed += listener;
    }

    public void RemoveLocalPlayerCubesDestroyedListener(Action<int, FasterList<CubeData>> listener)
    {
        _onLocalPlayerCubesDestroyed -= listener;
    }

    public void AddPlayerCubesDestroyedListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onPlayerCubesDestroyed += listener;
    }

    public void RemovePlayerCubesDestroyedListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onPlayerCubesDestroyed -= listener;
    }

    public void AddTeamBaseCubesDestroyedListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onTeamBaseCubesDestroyed += listener;
    }

    public void RemoveTeamBaseCubesDestroyedListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onTeamBaseCubesDestroyed -= listener;
    }

    public void AddFusionTowerCubesDestroyedListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onFusionTowerCubesDestroyed += listener;
    }

    public void RemoveFusionTowerCubesDestroyedListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onFusionTowerCubesDestroyed -= listener;
    }

    public void AddTeamBaseHitListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onTeamBaseHit += listener;
    }

    public void RemoveTeamBaseHitListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onTeamBaseHit -= listener;
    }

    public void AddTowerHitListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onTowerHit += listener;
    }

    public void RemoveTowerHitListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onTowerHit -= listener;
    }

    public void AddLocalPlayerDamagedListener(Action<int, FasterList<CubeData>, bool> listener)
    {
        _onLocalPlayerDamaged += listener;
    }

    public void RemoveLocalPlayerDamagedListener(Action<int, FasterList<CubeData>, bool> listener)
    {
        _onLocalPlayerDamaged -= listener;
    }

    public void AddPlayerDamagedListener(Action<int, int, FasterList<CubeData>, bool> listener)
    {
        _onPlayerDamaged += listener;
    }

    public void RemovePlayerDamagedListener(Action<int, int, FasterList<CubeData>, bool> listener)
    {
        _onPlayerDamaged -= listener;
    }

    public void AddTeamBaseDamagedListener(Action<int, int, FasterList<CubeData>, bool> listener)
    {
        _onTeamBaseDamaged += listener;
    }

    public void RemoveTeamBaseDamagedListener(Action<int, int, FasterList<CubeData>, bool> listener)
    {
        _onTeamBaseDamaged -= listener;
    }

    public void AddFusionTowerDamagedListener(Action<int, int, FasterList<CubeData>, bool> listener)
    {
        _onFusionTowerDamaged += listener;
    }

    public void RemoveFusionTowerDamagedListener(Action<int, int, FasterList<CubeData>, bool> listener)
    {
        _onFusionTowerDamaged -= listener;
    }

    public void AddMachineDestroyedListener(Action<int> listener)
    {
        _onMachineDestroyed += listener;
    }

    public void RemoveMachineDestroyedListener(Action<int> listener)
    {
        _onMachineDestroyed -= listener;
    }

    public void AddPlayerDestroyedListener(Action<int> listener)
    {
        _onPlayerDestroyed += listener;
    }

    public void RemovePlayerDestroyedListener(Action<int> listener)
    {
        _onPlayerDestroyed -= listener;
    }

    public void AddCubesDamagedListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onCubesDamaged += listener;
    }

    public void RemoveCubesDamagedListener(Action<int, int, FasterList<CubeData>> listener)
    {
        _onCubesDamaged -= listener;
    }

    public void AddOnCubesDamaged(Action<int, int, FasterList<CubeData>> listener)
    {
        _onCubesDamaged += listener;
    }

    public void AddCubesHealedListener(Action<int, FasterList<CubeData>> listener)
    {
        _onCubesHealed += listener;
    }

    public void RemoveCubesHealedListener(Action<int, FasterList<CubeData>> listener)
    {
        _onCubesHealed -= listener;
    }

    public void AddOnDamageDoneListener(Action<int, int> listener)
    {
        _onDamageDone += listener;
    }

    public void AddHealRequestedListener(Action<int, int> listener)
    {
        _onHealRequested += listener;
    }

    public void RemoveHealRequestedListener(Action<int, int> listener)
    {
        _onHealRequested -= listener;
    }

    public void RaiseHealRequested(int playerId, int targetId)
    {
        _onHealRequested(playerId, targetId);
    }

    public void AddTargetRemovedListener(Action<int> listener)
    {
        _onTargetRemoved += listener;
    }

    public void RemoveTargetRemovedListener(Action<int> listener)
    {
        _onTargetRemoved -= listener;
    }

    public void AddIdListener(Action<int> listener)
    {
        _onStopRequested += listener;
    }

    public void RemoveIdListener(Action<int> listener)
    {
        _onStopRequested -= listener;
    }

    public void AddLast(Action<int, int, FasterList<CubeData>, bool> listener)
    {
        _onTurnDone += listener;
    }

    public void Remove(Action<int, int, FasterList<CubeData>, bool> listener)
    {
        _onTurnDone -= listener;
    }

    public void AddStateAction(Action<int, int> listener)
    {
        _onStateChanged += listener;
    }

    public void RemoveStateAction(Action<int, int> listener)
    {
        _onStateChanged -= listener;
    }

    public void RegisterNewStageListener(Action listener)
    {
        _onNewStage += listener;
    }

    public void RegisterListener(Action<int, int> listener)
    {
        _onEntityViewBuilt += listener;
    }

    public void UnregisterListener(Action<int, int> listener)
    {
        _onEntityViewBuilt -= listener;
    }

    public void RaiseEntityViewBuilt(int id, int playerEntityId)
    {
        _onEntityViewBuilt(id, playerEntityId);
    }

    public void RegisterOnKillStreakHasIncremented(Action<int, int> listener)
    {
        _onKillStreakIncremented += listener;
    }

    public void UnregisterOnKillStreakHasIncremented(Action<int, int> listener)
    {
        _onKillStreakIncremented -= listener;
    }

    public void RegisterOnKillStreakHasBeenReset(Action<int> listener)
    {
        _onKillStreakReset += listener;
    }

    public void UnregisterOnKillStreakHasBeenReset(Action<int> listener)
    {
        _onKillStreakReset -= listener;
    }

    public void AddSlotChangedListener(Action<int, int> listener)
    {
        _onSlotChanged += listener;
    }

    public void RemoveSlotChangedListener(Action<int, int> listener)
    {
        _onSlotChanged -= listener;
    }

    public void AddPingListener(Action listener)
    {
        _onPing += listener;
    }

    public void RemovePingListener(Action listener)
    {
        _onPing -= listener;
    }

    public void ObserveSpawnRequestComplete(Action<int> listener)
    {
        _onSpawnRequestComplete += listener;
    }

    public void RaiseMachineDestroyed(int entityId, string name, CameraProbe probe)
    {
        _onMachineDestroyed(entityId);
        _onPlayerDestroyed(entityId);
        int killer, streak;
        _lastShooters.TryGetValue(entityId, out killer);
        _onStateChanged(entityId, killer);
        _killStreaks[entityId] = 0;
        _onKillStreakReset(entityId);
        _killStreaks.TryGetValue(killer, out streak);
        _killStreaks[killer] = ++streak;
        _onKillStreakIncremented(entityId, streak);
    }

    public void RaiseCubesDestroyed(bool isTeamBaseParts, int shooterId, int targetId, TargetType targetType, Transform parent, FasterList<CubeData> destroyed, FasterList<CubeData> remaining, bool isLocalPlayer, ChunkStorage parts)
    {
        switch (targetType)
        {
            case TargetType.Player:
                _lastShooters[targetId] = shooterId;
                if (isLocalPlayer)
                {
                    _onLocalPlayerCubesDestroyed(shooterId, destroyed);
                }
                else
                {
                    _onPlayerCubesDestroyed(shooterId, targetId, destroyed);
                }
                break;
            case TargetType.TeamBase:
                _onTeamBaseCubesDestroyed(shooterId, targetId, destroyed);
                _onTeamBaseHit(shooterId, targetId, destroyed);
                break;
            case TargetType.FusionTower:
                _onFusionTowerCubesDestroyed(shooterId, targetId, destroyed);
                _onTowerHit(shooterId, targetId, destroyed);
                break;
        }
        _onCubesDestroyed(shooterId, targetId, destroyed, isTeamBaseParts);
        if (targetType == TargetType.Player)
        {
            _onDamageDone(shooterId, targetId);
        }
        if (remaining != null && remaining.Count > 0)
        {
            RaiseCubesDamaged(shooterId, targetId, targetType, remaining);
        }
    }

    /* The cubes a hit damaged without destroying reach the listeners of damage to their kind of
       target and those of every damage. */
    void RaiseCubesDamaged(int shooterId, int targetId, TargetType targetType, FasterList<CubeData> damaged)
    {
        switch (targetType)
        {
            case TargetType.Player:
                _onPlayerDamaged(shooterId, targetId, damaged, false);
                break;
            case TargetType.TeamBase:
                _onTeamBaseDamaged(shooterId, targetId, damaged, false);
                break;
            case TargetType.FusionTower:
                _onFusionTowerDamaged(shooterId, targetId, damaged, false);
                break;
        }
        _onCubesDamaged(shooterId, targetId, damaged);
    }
}
