/*
 * Tracks, per target type and per player or tower id, a set of cubes that can receive healing, and
 * spends repair budgets on them. A set is created when a player spawns or a fusion tower is
 * placed, cleared when a player leaves, and edited by UpdateTargetSet and RefreshTargetSet as
 * cubes detach or heal. DistributeHealing spreads a budget over a hit cube, its neighbors and the
 * set, with HealCube writing planned heals into a caller-owned dictionary that BuildHealRecords or
 * CreatePlayerHealResult turn into output. ApplyHealTick instead changes one cube's health
 * directly.
 */
using System.Collections.Generic;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class HealingDistributor : ComponentBase2, IWaitForFrameworkDestruction {
    private BodyLookup                                                  _bodies;
    private ICubeCatalog                                                _cubeCatalog;
    private EventBus                                                    _events;
    private TargetIndexTable                                            _targets;
    private ChunkStorage                                                _services;
    /// <summary>
    /// Outer key is the target type, inner key the player or tower id; a type entry exists only
    /// after its first spawn or tower, and lookups that index by type assume it does.
    /// </summary>
    private Dictionary<TargetType, Dictionary<int, HashSet<CubeData>>> _targetToLiveCubesByProduct = new Dictionary<TargetType, Dictionary<int, HashSet<CubeData>>>();

    [Inject]
    internal BodyLookup Bodies { private get { return _bodies; } set { _bodies = value; } }

    [Inject]
    internal ICubeCatalog CubeCatalog { private get { return _cubeCatalog; } set { _cubeCatalog = value; } }

    [Inject]
    internal EventBus Events { private get { return _events; } set { _events = value; } }

    [Inject]
    internal TargetIndexTable Targets { private get { return _targets; } set { _targets = value; } }

    [Inject]
    internal ChunkStorage Services { private get { return _services; } set { _services = value; } }

    public void OnDependenciesInjected() {
        Events.AddStatusListener(OnMechSpawned);
        Events.AddRecordListener(OnMechUnspawned);
        Events.AddBlockPlacedListener(OnFusionTowerCreate);
    }

    void OnFusionTowerCreate(TargetInfo obj) {
        if (obj.Type == TargetType.FusionTower) {
            RegisterFusionTower(obj.Origin.id);
        }
    }

    void OnMechUnspawned(PairChangedEvent state) {
        int index = Targets.GetExtra(TargetType.Player, state.playerId);
        // Clears rather than removes the set, so the id stays registered and HasTargets reports
        // false.
        _targetToLiveCubesByProduct[TargetType.Player][index].Clear();
    }

    void OnMechSpawned(CubeViewInfo spawnInfo) {
        if (!_targetToLiveCubesByProduct.ContainsKey(TargetType.Player)) {
            _targetToLiveCubesByProduct[TargetType.Player] = new Dictionary<int, HashSet<CubeData>>();
        }
        int indexOfTeam = spawnInfo.IdSpawner.id;
        // A respawn replaces the set with a new empty one.
        _targetToLiveCubesByProduct[TargetType.Player][indexOfTeam] = new HashSet<CubeData>();
    }

    void RegisterFusionTower(int fusionIndex) {
        if (!_targetToLiveCubesByProduct.ContainsKey(TargetType.FusionTower)) {
            _targetToLiveCubesByProduct[TargetType.FusionTower] = new Dictionary<int, HashSet<CubeData>>();
        }
        _targetToLiveCubesByProduct[TargetType.FusionTower][fusionIndex] = new HashSet<CubeData>();
    }

    public TargetRecord HealPlayer(int idPlayer, CubeData dPart, int damage, bool showKillFX, int subDamage) {
        if (dPart == null) {
            return null;
        }
        // Only a heal that changes health yields a record, holding the part's new remaining
        // health; body and type are set only when a rigidbody is found.
        if (ApplyHealTick(idPlayer, dPart, damage, showKillFX, subDamage)) {
            TargetRecord step = new TargetRecord();
            Rigidbody rb = Bodies.GetRigidBodyByTeamId(TargetType.Player, idPlayer);
            if (rb != null) {
                step.Body = rb;
                step.hitCounts.Add(dPart, dPart.HPremaining);
                step.TargetType = TargetType.Player;
            }
            return step;
        }
        return null;
    }

    public bool ApplyHealTick(int idPlayer, CubeData dPart, int damage, bool showKillFX, int subDamage) {
        // A destroyed part banks incoming heal until full: with HPCur 100, heals of 60 then 50
        // bank 60, then 110 revives it at 100 and resets the bank.
        if (dPart.HPremaining == 0) {
            dPart.Dmg_lastHitRecieved += damage;
            if (dPart.Dmg_lastHitRecieved >= dPart.HPCur) {
                dPart.Dmg_lastHitDone       = dPart.HPCur;
                dPart.HPremaining           = dPart.HPCur;
                dPart.Dmg_lastHitRecieved = 0;
                return true;
            }
            dPart.Dmg_lastHitDone = 0;
            return false;
        }
        
        // A live part heals up to its missing health: HPCur 100, 80 remaining and 50 incoming heal
        // 20.
        dPart.Dmg_lastHitDone = Mathf.Min(damage, dPart.HPCur - dPart.HPremaining);
        dPart.HPremaining     += dPart.Dmg_lastHitDone;
        dPart.Dmg_lastHitRecieved = 0;
        return dPart.Dmg_lastHitDone > 0;
    }

    public TargetRecord CreatePlayerHealResult(int idPlayer, Dictionary<CubeData, int> healedParts) {
        TargetRecord step = new TargetRecord();
        Rigidbody    rb   = Bodies.GetRigidBodyByTeamId(TargetType.Player, idPlayer);
        if (rb != null) {
            step.Body       = rb;
            // The caller's dictionary is stored by reference, so later changes to it show in the
            // record.
            step.hitCounts  = healedParts;
            step.TargetType = TargetType.Player;
        }
        return step;
    }

    /// <summary>
    ///    Distributes the healing to the parts
    /// </summary>
    internal void DistributeHealing(TargetType teamType, int teamId, CubeData dPart, int repairAmount, ref Dictionary<CubeData, int> targetHealedParts) {
        int amountOfHealingDistributed = 0;
        // Each call starts a fresh budget counter, while heals already in targetHealedParts still
        // limit each cube in HealCube.
        HealAroundCube(dPart, teamType, teamId, repairAmount, true, ref amountOfHealingDistributed, ref targetHealedParts);
    }

    internal void DistributeHealing(TargetType teamType, int teamId, int repairAmount, ref Dictionary<CubeData, int> targetHealedParts) {
        int amountOfHealingDistributed = 0;
        HealLiveCubes(teamType, teamId, repairAmount, ref amountOfHealingDistributed, ref targetHealedParts);
    }

    private void HealAroundCube(CubeData dPart, TargetType teamType, int teamId, int repairAmount, bool primary, ref int amountOfHealingDistributed, ref Dictionary<CubeData, int> targetHealedParts) {
        // The hit cube is healed whenever it is damaged, even if pending heals cover it.
        if (dPart.HPremaining != dPart.HPCur) {
            HealCube(dPart, repairAmount, ref amountOfHealingDistributed, ref targetHealedParts);
        }

        FasterList<CubeConnection> cubeConnections = dPart.CubeConnections().GetAllConnections();
        for (var i = 0; i < cubeConnections.Count; i++) {
            // Checked before each neighbor, so the loop stops as soon as the budget is spent.
            if (amountOfHealingDistributed >= repairAmount) {
                return;
            }
            CubeData otherCube = cubeConnections[i].OtherCube();
            // Skips neighbors that are full or whose pending lastHealReceived already covers the
            // gap.
            if (otherCube.HPremaining != otherCube.HPCur && otherCube.HPremaining + otherCube.lastHealReceived < otherCube.HPCur) {
                HealCube(otherCube, repairAmount, ref amountOfHealingDistributed, ref targetHealedParts);
            }
        }

        HashSet<CubeData> cubes;
        // The type entry must exist; an unknown team id just skips the set.
        if (_targetToLiveCubesByProduct[teamType].TryGetValue(teamId, out cubes)) {
            foreach (CubeData cube in cubes) {
                if ((targetHealedParts.ContainsKey(cube) && targetHealedParts[cube] + cube.HPremaining == cube.HPCur) ||
                    cube.HPremaining + cube.lastHealReceived >= cube.HPCur) {
                    continue;
                }
                if (amountOfHealingDistributed < repairAmount) {
                    HealCube(cube, repairAmount, ref amountOfHealingDistributed, ref targetHealedParts);
                } else {
                    break;
                }
            }
        }
    }

    private void HealLiveCubes(TargetType teamType, int teamId, int repairAmount, ref int amountOfHealingDistributed, ref Dictionary<CubeData, int> targetHealedParts) {
        HashSet<CubeData> cubes;
        if (_targetToLiveCubesByProduct[teamType].TryGetValue(teamId, out cubes)) {
            foreach (CubeData cube in cubes) {
                // Only this pass's recorded heals are checked here; pending lastHealReceived still
                // lowers the heal inside HealCube.
                if (targetHealedParts.ContainsKey(cube) && targetHealedParts[cube] + cube.HPremaining == cube.HPCur) {
                    continue;
                }
                if (amountOfHealingDistributed < repairAmount) {
                    HealCube(cube, repairAmount, ref amountOfHealingDistributed, ref targetHealedParts);
                } else {
                    break;
                }
            }
        }
    }

    internal void BuildHealRecords(int idPlayer, Dictionary<CubeData, int> healedParts, List<FireRequest> requests) {
        foreach (KeyValuePair<CubeData, int> healedPart in healedParts) {
            FireRequest request = new FireRequest();
            // One request per healed part, carrying the total planned heal for that cube.
            request.amount   = healedPart.Value;
            request.cubeId   = healedPart.Key.cubeId;
            request.playerId = idPlayer;
            requests.Add(request);
        }
    }

    private void HealCube(CubeData dPart, int repairAmount, ref int amountOfHealingDistributed, ref Dictionary<CubeData, int> targetHealedParts) {
        int currentHealth;
        if (dPart.HPremaining == 0) {
            // A destroyed cube's current health is the heal it has banked through ApplyHealTick.
            currentHealth = dPart.Dmg_lastHitRecieved;
        } else {
            currentHealth = dPart.HPremaining;
        }

        //Previous healthAmount
        int additionalHealAmount = 0;
        int damage;
        // A heal already recorded for this cube counts as restored, so repeated visits don't
        // overheal.
        if (targetHealedParts.TryGetValue(dPart, out additionalHealAmount)) {
            damage = additionalHealAmount;
        } else {
            damage = 0;
        }

        // Health still missing after current health, earlier planned heal and pending
        // lastHealReceived, floored at 0.
        int lostHealth = dPart.HPCur - damage - dPart.lastHealReceived - currentHealth;
        if (lostHealth < 0) {
            lostHealth = 0;
        }
        int toBeRestored = Mathf.Min(lostHealth, repairAmount - amountOfHealingDistributed);
        int toBeRestored_reverse = toBeRestored;
        //Reverse the calculation if the target health has application rate, to get the final heal amount
        toBeRestored = Mathf.Min(lostHealth, Mathf.FloorToInt((repairAmount - amountOfHealingDistributed) * dPart.BalanceSO().healRate));
        // A healRate of 0 makes toBeRestored 0, so nothing is recorded and the division is
        // skipped.
        if (dPart.BalanceSO().healRate > 0) {
            toBeRestored_reverse = Mathf.CeilToInt(toBeRestored_reverse / dPart.BalanceSO().healRate);
        }
        //Final heal calculation ended
        if (toBeRestored > 0) {
            amountOfHealingDistributed += toBeRestored_reverse;

            // Stores the running total for the cube, not just this step's heal.
            targetHealedParts[dPart] = damage + toBeRestored;
        }
    }

    public void UpdateTargetSet(FasterList<CubeData> cubes, FasterList<CubeData> avoidedCubes, TargetType targetType, int indexOfTeam) {
        if (_targetToLiveCubesByProduct.ContainsKey(targetType)) {
            // When the type is registered, the team id must be too, or the indexer throws.
            var cubesOfTemTarget = _targetToLiveCubesByProduct[targetType][indexOfTeam];

            if (avoidedCubes != null) {
                for (var i = 0; i < avoidedCubes.Count; i++) {
                    // Avoided cubes join the set only if they have lives left.
                    if (!cubesOfTemTarget.Contains(avoidedCubes[i]) && avoidedCubes[i].maxLives > 0) {
                        cubesOfTemTarget.Add(avoidedCubes[i]);
                    }
                }
            }
            for (var i = 0; i < cubes.Count; i++) {
                // A cube stays a target only while connected to at least one attached cube;
                // neighbors with no attached connection are dropped too.
                if (HasLiveCubes(cubes[i])) {
                    cubesOfTemTarget.Add(cubes[i]);
                } else {
                    cubesOfTemTarget.Remove(cubes[i]);
                }

                var cubeConnections = cubes[i].CubeConnections().GetAllConnections();
                for (var j = 0; j < cubeConnections.Count; j++) {
                    if (!HasLiveCubes(cubeConnections[j].OtherCube())) {
                        cubesOfTemTarget.Remove(cubeConnections[j].OtherCube());
                    }
                }
            }
        }
    }

    private bool HasLiveCubes(CubeData dPart) {
        var cubeConnections = dPart.CubeConnections().GetAllConnections();
        for (var i = 0; i < cubeConnections.Count; i++) {
            // Returns true on the first connected cube that isn't detached; a cube with no
            // connections returns false.
            if (!cubeConnections[i].OtherCube().isDetached()) {
                return true;
            }
        }
        return false;
    }

    public void RefreshTargetSet(FasterList<CubeData> cubes, FasterList<CubeData> fullyHealedCubes, TargetType targetType, int indexOfTeam) {
        var cubesOfTemTarget = _targetToLiveCubesByProduct[targetType][indexOfTeam];

        // Fully healed cubes leave the set only if they are still at full health now.
        for (var i = 0; i < fullyHealedCubes.Count; i++) {
            var lCube = fullyHealedCubes[i];
            if (lCube.HPremaining == lCube.HPCur) {
                cubesOfTemTarget.Remove(lCube);
            }
        }

        for (var i = 0; i < cubes.Count; i++) {
            // Each listed cube leaves the set, and its detached neighbors join it.
            cubesOfTemTarget.Remove(cubes[i]);

            var cubeConnections = cubes[i].CubeConnections().GetAllConnections();
            for (var j = 0; j < cubeConnections.Count; j++) {
                    if (!cubesOfTemTarget.Contains(cubeConnections[j].OtherCube()) &&
                        cubeConnections[j].OtherCube().isDetached()) {
                    cubesOfTemTarget.Add(cubeConnections[j].OtherCube());
                }
            }
        }
    }

    public bool HasTargets(TargetType type, int teamId) {
        HashSet<CubeData> cubes;
        // Checks both levels, so an unknown type or id gives false instead of throwing.
        if (_targetToLiveCubesByProduct.ContainsKey(type) &&
            _targetToLiveCubesByProduct[type].TryGetValue(teamId, out cubes)) {
            return cubes.Count > 0;
        }
        return false;
    }
    
    public HashSet<CubeData> GetTargets(TargetType type, int teamId) {
        HashSet<CubeData> cubes;
        // Unlike HasTargets, the type must be registered; an unknown id returns null.
        if (_targetToLiveCubesByProduct[type].TryGetValue(teamId, out cubes)) {
            return cubes;
        }
        return null;
    }

    public void OnFrameworkDestroyed() {
        Events.RemoveStatusListener(OnMechSpawned);
        Events.RemoveRecordListener(OnMechUnspawned);
        Events.RemoveBlockPlacedListener(OnFusionTowerCreate);
    }
}
