/*
 * Tracks hit points for players and for non-player targets such as team bases and fusion towers.
 * It updates them from per-cube damage, healing and health reported by injected event sources and
 * republishes each change to its own listeners. Player entries live in _towerhealthDict, created
 * by onPlayerSpawned and reset by onPlayerTowerRebuilt; other targets live in
 * _flatTowersHealthDict, created by onFlatTowerCreated and reset by onEnemyFlatTowerRebuilt.
 * Handlers index the dictionaries directly, so an entry must exist before damage or healing for
 * that id arrives, or the lookup throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class TargetProgressTracker : ComponentBase2, IWaitForFrameworkDestruction
{
    /// <summary>
    /// Set when the local player's destruction is first reported and cleared by
    /// onPlayerTowerRebuilt. Further destroyed reports before a rebuild therefore emit no second
    /// drop.
    /// </summary>
    bool towerIsAlreadyBeingRebuildable;

    Dictionary<int, ProgressEntry> _towerhealthDict;

    /// <summary>
    /// Keyed by TargetType, then by the target's PrimaryId. An inner dictionary is added the first
    /// time a target of that type is created.
    /// </summary>
    Dictionary<TargetType, Dictionary<int, ProgressEntry>> _flatTowersHealthDict;

    /// <summary>
    /// The constructor gives all four events an empty handler that outside code can't remove, so
    /// they are raised without null checks. _flatEntityHealthDecreased carries a signed delta and
    /// is raised for healing as well.
    /// </summary>
    event Action<int, int, int, TargetType>   _flatEntityHealthDecreased;
    event Action<int, int>                    _flatEntityHealthInit;
    event Action<TargetType, int, int, float> _flatTowerHealthChanged;
    event Action<TargetInfo, int>             _flatTowerCreated;

    [Inject]
    internal CameraProbe        PlayerRegistry { private get; set; }
    [Inject]
    internal TargetAssignments  PlayerIdProvider { private get; set; }
    [Inject]
    internal EventBus           EventBus { private get; set; }
    [Inject]
    internal ButtonService      ResourceEvents { private get; set; }
    [Inject]
    internal ChunkEventRegistry TeamEvents { private get; set; }

    public TargetProgressTracker()
    {
        this._towerhealthDict      = new Dictionary<int, ProgressEntry>();
        this._flatTowersHealthDict = new Dictionary<TargetType, Dictionary<int, ProgressEntry>>();

        this._flatEntityHealthDecreased = delegate (int i, int arg2, int arg3, TargetType target) { };
        this._flatEntityHealthInit      = delegate (int i, int max) { };
        this._flatTowerHealthChanged    = delegate (TargetType type, int i, int idK, float val) { };
        this._flatTowerCreated          = delegate (TargetInfo data, int teamId) { };
    }

    public void AddPercentChangedListener(Action<TargetType, int, int, float> value)
    {
        this._flatTowerHealthChanged += value;
    }

    public void RemovePercentChangedListener(Action<TargetType, int, int, float> value)
    {
        this._flatTowerHealthChanged -= value;
    }

    public void AddTeamChangedListener(Action<TargetInfo, int> value)
    {
        this._flatTowerCreated += value;
    }

    public void RemoveTeamChangedListener(Action<TargetInfo, int> value)
    {
        this._flatTowerCreated -= value;
    }

    public void AddPointsChangedListener(Action<int, int, int, TargetType> value)
    {
        this._flatEntityHealthDecreased += value;
    }

    public void AddMaxChangedListener(Action<int, int> value)
    {
        this._flatEntityHealthInit += value;
    }

    public void RemovePointsChangedListener(Action<int, int, int, TargetType> value)
    {
        this._flatEntityHealthDecreased -= value;
    }

    public void RemoveMaxChangedListener(Action<int, int> value)
    {
        this._flatEntityHealthInit -= value;
    }

    /// <summary>
    /// Player damaged and cubes-destroyed reports both route into the same subtraction, as do the
    /// team base pair and the fusion tower pair. Healing and respawn share one handler.
    /// </summary>
    public void OnDependenciesInjected()
    {
        ResourceEvents.AddLocalPlayerDamagedListener(this.onLocalPlayerDamaged);
        ResourceEvents.AddLocalPlayerCubesDestroyedListener(this.onLocalPlayerCubesDestroyed);
        ResourceEvents.AddPlayerDamagedListener(this.onStopDecreasingPlayerFlatTowerHealth);
        ResourceEvents.AddPlayerCubesDestroyedListener(this.onPlayerFlatTowerHealthDecreased);

        TeamEvents.AddCubesHealedListener(this.onPlayerFlatTowerHealthIncreased);
        TeamEvents.AddCubesRespawnedListener(this.onPlayerFlatTowerHealthIncreased);

        EventBus.AddStatusListener(this.onPlayerSpawned);
        EventBus.AddItemListener(this.onPlayerTowerRebuilt);

        EventBus.AddBlockPlacedListener(this.onFlatTowerCreated);
        EventBus.AddBlockRemovedListener(this.onEnemyFlatTowerRebuilt);

        ResourceEvents.AddTeamBaseCubesDestroyedListener(this.onTeamBaseHealthDecreased);
        ResourceEvents.AddTeamBaseDamagedListener(this.onStopDecreasingTeamBaseHealth);
        ResourceEvents.AddFusionTowerCubesDestroyedListener(this.onFusionTowerHealthDecreased);
        ResourceEvents.AddFusionTowerDamagedListener(this.onStopDecreasingFusionTowerHealth);
    }

    /// <summary>
    /// Restores current and max to the total recorded at spawn and announces that total through the
    /// max-changed listeners. It also ends the destroyed state set in onLocalPlayerDamaged.
    /// </summary>
    void onPlayerTowerRebuilt(CubeViewInfo info)
    {
        ProgressEntry towerHealthData = this._towerhealthDict[info.playerId];
        towerHealthData.currentValue = towerHealthData.totalValue;
        towerHealthData.maxValue     = towerHealthData.totalValue;
        this._flatEntityHealthInit(info.playerId, towerHealthData.totalValue);
        this.towerIsAlreadyBeingRebuildable = false;
    }

    void onEnemyFlatTowerRebuilt(TargetInfo target)
    {
        ProgressEntry towerHealthData = this._flatTowersHealthDict[target.Type][target.PrimaryId];

        towerHealthData.currentValue = towerHealthData.totalValue;
        towerHealthData.maxValue     = towerHealthData.totalValue;
        this._flatTowerCreated(target, towerHealthData.totalValue);
    }

    void onStopDecreasingFusionTowerHealth(int shooterId, int targetId, FasterList<CubeData> data, bool destroyed)
    {
        this.onStopDecreasingEnemyTowerHealth(TargetType.FusionTower, targetId, data);
    }

    void onFusionTowerHealthDecreased(int shooterId, int targetId, FasterList<CubeData> data)
    {
        this.onStopDecreasingEnemyTowerHealth(TargetType.FusionTower, targetId, data);
    }

    void onStopDecreasingTeamBaseHealth(int shooterId, int targetId, FasterList<CubeData> data, bool destroyed)
    {
        this.onStopDecreasingEnemyTowerHealth(TargetType.TeamBase, targetId, data);
    }

    void onTeamBaseHealthDecreased(int shooterId, int targetId, FasterList<CubeData> data)
    {
        this.onStopDecreasingEnemyTowerHealth(TargetType.TeamBase, targetId, data);
    }

    /// <summary>
    /// Sums damage over the cubes and subtracts it without clamping. It then reports the negative
    /// delta together with that delta as a fraction of maxValue. For example, damages 10 and 15
    /// against maxValue 200 drop current by 25 and report -25 and -0.125. The division is in float,
    /// so a zero maxValue gives an infinite or NaN fraction instead of throwing.
    /// </summary>
    void onStopDecreasingEnemyTowerHealth(TargetType targetType, int targetId, FasterList<CubeData> data)
    {
        int num = 0;
        for (int i = 0; i < data.Count; i++)
        {
            num += data[i].damage;
        }

        ProgressEntry towerHealthData = this._flatTowersHealthDict[targetType][targetId];
        towerHealthData.currentValue -= num;

        this._flatTowerHealthChanged(targetType, targetId, -num, -num / (float) towerHealthData.maxValue);
    }

    void onFlatTowerCreated(TargetInfo target)
    {
        // Players are skipped because they get their entries from onPlayerSpawned. Assigning
        // through the indexer below replaces any earlier entry with the same PrimaryId.
        if (target.Type == TargetType.Player)
        {
            return;
        }

        if (!this._flatTowersHealthDict.ContainsKey(target.Type))
        {
            this._flatTowersHealthDict.Add(target.Type, new Dictionary<int, ProgressEntry>());
        }

        ProgressEntry towerHealthData = new ProgressEntry();
        // Base health is the cube count times Route.Index, and only fusion towers scale it. For
        // example, 40 cubes with Index 5 give 200; with Scale 1.5 the total is 300. A SecondaryId
        // of -1 with Weight 0.5 then starts current at 100, while any other SecondaryId starts at
        // the full 300. Listeners receive the total.
        int health  = target.Origin.cubes.Count * target.Route.Index;
        int current = health;
        int total   = health;

        if (target.Type == TargetType.FusionTower)
        {
            total = Mathf.CeilToInt(health * target.Route.Scale);

            if (target.SecondaryId == -1)
            {
                current = Mathf.CeilToInt(health * target.Route.Weight);
            }
            else
            {
                current = total;
            }
        }

        towerHealthData.currentValue = current;
        // maxValue equals the starting value, not the total. Damage fractions are therefore
        // measured against starting health until onEnemyFlatTowerRebuilt raises both to the total.
        towerHealthData.maxValue     = current;
        towerHealthData.totalValue   = total;
        this._flatTowersHealthDict[target.Type][target.PrimaryId] = towerHealthData;

        this._flatTowerCreated(target, total);
    }

    public float GetProgressRatio(int playerId)
    {
        ProgressEntry towerHealthData = this._towerhealthDict[playerId];
        // Float division: current 150 over max 200 gives 0.75, and a max of 0 gives NaN or
        // infinity rather than an exception.
        return (float) towerHealthData.currentValue / (float) towerHealthData.maxValue;
    }

    public bool IsComplete(int playerId)
    {
        ProgressEntry towerHealthData = this._towerhealthDict[playerId];
        // Current isn't clamped, so this holds only while damage and healing exactly cancel;
        // healing beyond max also makes it false.
        return towerHealthData.currentValue == towerHealthData.maxValue;
    }

    public float GetRemaining(int playerId)
    {
        ProgressEntry towerHealthData = this._towerhealthDict[playerId];
        // The integer difference is returned as a float; max 200 and current 150 give 50.
        return towerHealthData.maxValue - towerHealthData.currentValue;
    }

    void onPlayerFlatTowerHealthDecreased(int shooterId, int playerId, FasterList<CubeData> data)
    {
        int num = 0;
        for (int i = 0; i < data.Count; i++)
        {
            num += data[i].damage;
        }

        // The compound assignment writes straight into the stored entry because ProgressEntry is a
        // class. Current may go below zero.
        this._towerhealthDict[playerId].currentValue -= num;
        this._flatEntityHealthDecreased(shooterId, playerId, -num, TargetType.Player);
    }

    void onStopDecreasingPlayerFlatTowerHealth(int shooterId, int playerId, FasterList<CubeData> data, bool destroyed)
    {
        this.onPlayerFlatTowerHealthDecreased(shooterId, playerId, data);
    }

    /// <summary>
    /// Healing reuses the points-changed event with a positive delta and passes the caller's
    /// TargetType instead of Player.
    /// </summary>
    void onPlayerFlatTowerHealthIncreased(int healerId, int playerId, FasterList<CubeData> data, TargetType source)
    {
        int num = 0;
        for (int i = 0; i < data.Count; i++)
        {
            num += data[i].healing;
        }

        this._towerhealthDict[playerId].currentValue += num;
        this._flatEntityHealthDecreased(healerId, playerId, num, source);
    }

    void onLocalPlayerCubesDestroyed(int shooterId, FasterList<CubeData> data)
    {
        this.onPlayerFlatTowerHealthDecreased(shooterId, this.PlayerIdProvider.GetPlayerSlot(), data);
    }

    /// <summary>
    /// Sums health over every cube in the chunk storage found by the machine id. It then stores
    /// that sum as current, max and total under the player id, replacing any entry from an earlier
    /// spawn.
    /// </summary>
    void onPlayerSpawned(CubeViewInfo info)
    {
        int num = 0;
        ChunkStorage chunks = this.PlayerRegistry.GetChunkStorage(TargetType.Player, info.machine.id);
        HashSet<CubeData> cubes = chunks.GetAllCubes();
        foreach (CubeData cube in cubes)
        {
            num += cube.health;
        }

        ProgressEntry towerHealthData = new ProgressEntry();
        towerHealthData.currentValue = num;
        towerHealthData.maxValue     = num;
        towerHealthData.totalValue   = num;
        this._towerhealthDict[info.playerId] = towerHealthData;

        this._flatEntityHealthInit(info.playerId, num);
    }

    void onLocalPlayerDamaged(int shooterId, FasterList<CubeData> data, bool destroyed)
    {
        int playerId = this.PlayerIdProvider.GetPlayerSlot();

        // A destroyed report ignores the cube data and drops whatever remains: with current 80,
        // listeners get -80 and current becomes 0. The flag then blocks repeats until
        // onPlayerTowerRebuilt clears it.
        if (destroyed)
        {
            if (!this.towerIsAlreadyBeingRebuildable)
            {
                int remaining = this._towerhealthDict[playerId].currentValue;
                this._flatEntityHealthDecreased(shooterId, playerId, -remaining, TargetType.Player);
                this._towerhealthDict[playerId].currentValue = 0;
                this.towerIsAlreadyBeingRebuildable = true;
            }
        }
        else
        {
            int num = 0;
            for (int i = 0; i < data.Count; i++)
            {
                num += data[i].damage;
            }

            this._towerhealthDict[playerId].currentValue -= num;
            this._flatEntityHealthDecreased(shooterId, playerId, -num, TargetType.Player);
        }
    }

    public void OnFrameworkDestroyed()
    {
        ResourceEvents.RemoveLocalPlayerDamagedListener(this.onLocalPlayerDamaged);
        ResourceEvents.RemoveLocalPlayerCubesDestroyedListener(this.onLocalPlayerCubesDestroyed);
        ResourceEvents.RemovePlayerDamagedListener(this.onStopDecreasingPlayerFlatTowerHealth);
        ResourceEvents.RemovePlayerCubesDestroyedListener(this.onPlayerFlatTowerHealthDecreased);

        TeamEvents.RemoveCubesHealedListener(this.onPlayerFlatTowerHealthIncreased);
        TeamEvents.RemoveCubesRespawnedListener(this.onPlayerFlatTowerHealthIncreased);

        EventBus.RemoveStatusListener(this.onPlayerSpawned);
        EventBus.RemoveItemListener(this.onPlayerTowerRebuilt);
        EventBus.RemoveBlockPlacedListener(this.onFlatTowerCreated);
        EventBus.RemoveBlockRemovedListener(this.onEnemyFlatTowerRebuilt);

        ResourceEvents.RemoveTeamBaseCubesDestroyedListener(this.onTeamBaseHealthDecreased);
        ResourceEvents.RemoveTeamBaseDamagedListener(this.onStopDecreasingTeamBaseHealth);
        ResourceEvents.RemoveFusionTowerCubesDestroyedListener(this.onFusionTowerHealthDecreased);
        ResourceEvents.RemoveFusionTowerDamagedListener(this.onStopDecreasingFusionTowerHealth);
    }

    /// <summary>
    /// A class rather than a struct, so a reference taken from a dictionary edits the stored entry
    /// in place, which every handler relies on.
    /// </summary>
    sealed class ProgressEntry
    {
        public int currentValue;
        public int maxValue;
        public int totalValue;
    }
}
