/*
 * Turns cubes destroyed by the local player into bonus entries for the BonusTicker, and flushes
 * batched destructions at set points. Each damage callback records the destruction in
 * CubeDestroyBonusBatcher. When some cubes are counted, it registers a bonus through a single
 * reused BonusRequest. Batches are flushed on the last callback of a burst, when a cube view
 * change belongs to a player slot, and when the world switches.
 */
using System;
using System.Collections;
using Svelto.IoC;
using Svelto.Context;
using Svelto.DataStructures;

sealed class WorldSwitchBinder : BattleExitController, ComponentBase2, IWaitForFrameworkDestruction
{
    /* The bonus for the cubes the local player destroyed, handed to the bonus ticker. */
    sealed class BonusRequest
    {
        public BonusTicker bonuses;
        public SpawnSlot bonus;

        public void SetData(int slot, int lane, uint tick, ModifierType target)
        {
            bonus = new SpawnSlot(slot, lane, tick, target);
        }

        public void Execute()
        {
            bonuses.Register(bonus);
        }
    }

    BonusRequest request;

    [Inject] internal IDispatchWorldSwitching worldSwitching { private get; set; }
    [Inject] internal ButtonService destructionObserver { private get; set; }
    [Inject] internal EventBus cubeViewObserver { private get; set; }
    [Inject] internal TargetAssignments playerInfo { private get; set; }
    [Inject] internal CubeDestroyBonusBatcher cubeCounter { private get; set; }
    [Inject] internal BonusTicker bonuses { private get; set; }

    BonusRequest CreateRequest(int slot, int lane, uint tick, ModifierType target)
    {
        BonusRequest created = new BonusRequest();
        created.bonuses = bonuses;
        created.SetData(slot, lane, tick, target);
        return created;
    }

    /* Leaving the world hands on the destructions still batched. */
    IEnumerator GetWorldSwitchTask()
    {
        cubeCounter.FlushBonusRequests();
        yield break;
    }

    public void OnDependenciesInjected()
    {
        // One request is built with the values -1, -1, 0 and None, then refilled on each counted
        // destruction, so no request object is made per callback.
        request = CreateRequest(-1, -1, 0, ModifierType.None);
        // The iterator is created once here and added to the switching list; its body only runs
        // when that list iterates it.
        worldSwitching.OnWorldIsSwitching.Add(GetWorldSwitchTask());
        destructionObserver.AddLocalPlayerDamagedListener(onCubesDestroyed);
        cubeViewObserver.AddItemListener(onCubeViewChanged);
    }

    public void OnFrameworkDestroyed()
    {
        request = null;
        destructionObserver.RemoveLocalPlayerDamagedListener(onCubesDestroyed);
        cubeViewObserver.RemoveItemListener(onCubeViewChanged);
    }

    void onCubeViewChanged(CubeViewInfo info)
    {
        if (playerInfo.IsPlayerSlot(info.playerId))
            cubeCounter.FlushBonusRequests();
    }

    void onCubesDestroyed(int playerId, FasterList<CubeData> cubes, bool isLast)
    {
        uint destroyed = cubeCounter.RecordCubeDestruction(playerId, cubes);
        if (destroyed > 0)
        {
            // The player id fills the slot argument, the player's slot fills the lane argument,
            // and the destroyed count becomes the tick.
            request.SetData(playerId, playerInfo.GetPlayerSlot(), destroyed, ModifierType.Destroyed);
            request.Execute();
        }

        if (isLast)
            cubeCounter.FlushBonusRequests();
    }
}
