/*
 * Turns destroyed parts of machines, team bases and fusion towers into visible destruction: it
 * decides which parts are gone, hides or zeroes them, spawns pooled particle effects and raises
 * follow-up events. ProcessTargets walks each hit target and hands it to
 * CreateDeathEffectAndEnableBodies. That method sorts the target's hit parts into two shared
 * static lists and adds parts cut off from the rest. It then takes a partial-damage path
 * (UpdateWorldParts) or a whole-cluster path (UpdateTeamBaseParts), depending on whether the
 * cluster is fully destroyed. Both paths feed PlayDestructionEffects, which batches parts into
 * bursts drawn from pools primed in OnFrameworkInitialized.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using Mathf = UnityEngine.Mathf;

#pragma warning disable 162
#pragma warning disable 649

internal sealed class MachineDestructionEffects : ComponentBase2, IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
    /// <summary>
    /// Prefabs are set by ConfigureEffects. The three protonium variants are chosen in
    /// GivePrefabBasedOntype by comparing the target's slot with the player slot.
    /// </summary>
    GameObject prefabBrickDeadCube;
    GameObject prefabProtoniumDestroy;
    GameObject prefabProtoniumDestroy_E;
    GameObject prefabProtoniumDestroy_N;
    GameObject prefabDebris;
    /// <summary>
    /// Finds parts that are no longer connected once the zero-count parts are gone. One instance is
    /// kept per component and reused on every call.
    /// </summary>
    ClusterGrouper clusterGrouper = new ClusterGrouper();
    [Inject] public TargetIndexTable TeamResolver { private get; set; }
    [Inject] public TargetRegistry TargetRegistry { private get; set; }
    [Inject] public MachineTeleportView PrefabProvider { private get; set; }
    [Inject] public ButtonService MachineEvents { private get; set; }
    [Inject] public GameObjectPool PoolService { private get; set; }
    [Inject] public CubeHierarchyBinder CubeSplitter { private get; set; }
    [Inject] public ClusterMapService ClusterMapService { private get; set; }
    [Inject] public EventBus ContextEventBus { private get; set; }
    [Inject] public ICommandFactory Factory { private get; set; }
    [Inject] public HealingDistributor Rules { private get; set; }
    [Inject] public RigidbodyDebrisSpawner CubeController { private get; set; }
    [Inject] public CubePhysicsApplier Forces { private get; set; }
    [Inject] public BodyLookup Statuses { private get; set; }
    [Inject] public TargetAssignments TeamStats { private get; set; }
    [Inject] public CameraProbe Chunks { private get; set; }
    [Inject] internal CubePowerTable Lifecycle { private get; set; }
    /// <summary>
    /// Scratch lists shared by every instance. They are cleared and refilled at the start of each
    /// CreateDeathEffectAndEnableBodies call and passed to everything it calls, so their contents
    /// only hold within one such call.
    /// </summary>
    static FasterList<CubeData> cloned_parts_deactivated = new FasterList<CubeData>();
    static FasterList<CubeData> root_parts = new FasterList<CubeData>();

    /// <summary>
    /// OnFrameworkInitialized reads these prefab fields when it primes the pools, so this must run
    /// before it for them to be set.
    /// </summary>
    public void ConfigureEffects(DeadCubeEffectData effectData)
    {
        prefabBrickDeadCube = effectData.deadCubePrefabPlayer;
        prefabProtoniumDestroy = effectData.protoniumDestroy;
        prefabProtoniumDestroy_E = effectData.protoniumDestroy_E;
        prefabProtoniumDestroy_N = effectData.protoniumDestroy_N;
        prefabDebris = effectData.debrisPrefabPlayer;
    }

    /// <summary>
    /// The subscription made here is undone in OnFrameworkDestroyed.
    /// </summary>
    public void OnDependenciesInjected()
    {
        ContextEventBus.AddRecordListener(OnPairChanged);
    }

    /// <summary>
    /// Primes one pool per effect prefab: 50 dead-cube, 20 of each protonium variant, 50 debris and
    /// 4 explosions. Each pooled object starts inactive and carries an AutoRecycleBehaviour pointed
    /// back at the pool. The same setup lambda is repeated in every later Use call, so objects the
    /// pool creates on demand get the same setup.
    /// </summary>
    public void OnFrameworkInitialized()
    {
        this.PoolService.Preallocate(prefabBrickDeadCube, 50, (go) =>
        {
            go.SetActive(false);
            AutoRecycleBehaviour autoRecycle = go.AddComponent<AutoRecycleBehaviour>();
            autoRecycle.SetPool(this.PoolService);
        });

        this.PoolService.Preallocate(prefabProtoniumDestroy, 20, (go) =>
        {
            go.SetActive(false);
            AutoRecycleBehaviour autoRecycle = go.AddComponent<AutoRecycleBehaviour>();
            autoRecycle.SetPool(this.PoolService);
        });

        this.PoolService.Preallocate(prefabProtoniumDestroy_E, 20, (go) =>
        {
            go.SetActive(false);
            AutoRecycleBehaviour autoRecycle = go.AddComponent<AutoRecycleBehaviour>();
            autoRecycle.SetPool(this.PoolService);
        });

        this.PoolService.Preallocate(prefabProtoniumDestroy_N, 20, (go) =>
        {
            go.SetActive(false);
            AutoRecycleBehaviour autoRecycle = go.AddComponent<AutoRecycleBehaviour>();
            autoRecycle.SetPool(this.PoolService);
        });

        this.PoolService.Preallocate(prefabDebris, 50, (go) =>
        {
            go.SetActive(false);
            AutoRecycleBehaviour autoRecycle = go.AddComponent<AutoRecycleBehaviour>();
            autoRecycle.SetPool(this.PoolService);
        });

        this.PoolService.Preallocate(PrefabProvider.explosionPrefab, 4, (go) =>
        {
            go.SetActive(false);
            AutoRecycleBehaviour autoRecycle = go.AddComponent<AutoRecycleBehaviour>();
            autoRecycle.SetPool(this.PoolService);
        });
    }
    public void OnFrameworkDestroyed()
    {
        ContextEventBus.RemoveRecordListener(OnPairChanged);
    }
    /// <summary>
    /// Returns true if at least one Player-type target maps to a player slot. For other target
    /// types il stays false, so those targets never set the result.
    /// </summary>
    public bool ProcessTargets(Dictionary<int, TargetRecord> nodesDic, int id, Byte3 pos, TargetType type)
    {
        // The shooter's player ID is resolved once from id and shared by every target in the loop.
        int playerID = TeamResolver.Get(TargetType.Player, id);
        bool ilExplosion = false;
        foreach (KeyValuePair<int, TargetRecord> node in nodesDic)
        {
            int entityID = node.Key;
            int playerIDEntity = TeamResolver.Get(type, entityID);
            TargetRecord target = node.Value;
            ChunkStorage parts = Chunks.GetStorage(type, entityID);
            Rigidbody rigidbody = node.Value.Body;
            ColliderPoolManager colliderPool = TargetRegistry.Lookup(type, entityID);
            CubeHierarchyBinder.ClusterKey clusterKey = ClusterMapService.Lookup(type, entityID);
            bool il = false;
            if (type == TargetType.Player)
            {
                il = TeamStats.IsPlayerSlot(playerIDEntity);
                if (!ilExplosion && il)
                {
                    ilExplosion = true;
                }
            }
            // Every target in the dictionary is processed, whether or not il was set.
            CreateDeathEffectAndEnableBodies(target, playerID, playerIDEntity, entityID, parts, rigidbody, colliderPool, il, clusterKey, type);
        }
        return ilExplosion;
    }
    /// <summary>
    /// Zero-count parts are treated as destroyed and every other entry as surviving. Parts that
    /// FindDisconnected reports are moved to the destroyed set. The cluster check then picks the
    /// partial path or the whole-cluster path.
    /// </summary>
    void CreateDeathEffectAndEnableBodies(TargetRecord target, int playerID, int targetPID, int id, ChunkStorage parts, Rigidbody body, ColliderPoolManager colliderPool, bool il, CubeHierarchyBinder.ClusterKey clusterKey, TargetType type)
    {
        int totalAmountOfParts = parts.GetAllCubes().Count;
        // A target without a body is skipped before the shared lists are touched, so they keep
        // whatever the previous call left in them.
        if (target.Body == null) return;
        cloned_parts_deactivated.Clear();
        root_parts.Clear();
        // Example: hitCounts {A:0, B:3, C:0} puts A and C in cloned_parts_deactivated and B in
        // root_parts.
        foreach (KeyValuePair<CubeData, int> cop in target.hitCounts)
        {
            if (cop.Value == 0)
            {
                cloned_parts_deactivated.Add(cop.Key);
            }
            else
            {
                root_parts.Add(cop.Key);
            }
        }
        Transform bodyTransform = body.transform;
        if (bodyTransform == null)
        {
            Debug.LogException(new Exception("Impossible to find the transform node of the body object"));
            return;
        }
        // This runs before TryToShowTeamBase, so cut-off parts are registered with the cluster as
        // destroyed too.
        FasterList<CubeData> parts_affected = clusterGrouper.FindDisconnected(cloned_parts_deactivated);
        UpdateLists(parts_affected);
        bool onbase = TryToShowTeamBase(cloned_parts_deactivated, clusterKey);
        if (!onbase)
        {
            UpdateWorldParts(playerID, targetPID, id, parts, totalAmountOfParts, body, bodyTransform, parts_affected, il, colliderPool, type);
        }
        else
        {
            UpdateTeamBaseParts(target, playerID, targetPID, parts, body, bodyTransform, colliderPool, il, type);
        }
    }

    /// <summary>
    /// Each cut-off part has its health moved into lostHealth, is taken out of root_parts and is
    /// appended to the destroyed list. The loop indexes parts_affected, not the list it appends to.
    /// </summary>
    private void UpdateLists(FasterList<CubeData> parts_affected)
    {
        for (int i = 0; i < parts_affected.Count; i++)
        {
            UpdatePartCloneVersion(parts_affected[i]);
            if (root_parts.Contains(parts_affected[i]))
                root_parts.Remove(parts_affected[i]);
            cloned_parts_deactivated.Add(parts_affected[i]);
        }
    }

    /// <summary>
    /// Partial-damage path. The parts are hidden and their effects played first, then the body,
    /// forces, healing targets and listeners are updated with both lists.
    /// </summary>
    void UpdateWorldParts(int playerID, int targetPID, int id, ChunkStorage parts, int totalAmountOfParts, Rigidbody body, Transform transform, FasterList<CubeData> parts_affected, bool il, ColliderPoolManager colliderPool, TargetType type)
    {
        CubeController.RefreshBodyProperties(body);

        // PlayDestructionEffects also returns early on an empty list; this check skips
        // DeactivateParts as well.
        if(cloned_parts_deactivated.Count > 0)
        {
            DeactivateParts(cloned_parts_deactivated, parts);
            PlayDestructionEffects(cloned_parts_deactivated, body, type, targetPID);
        }

        CubeController.QueueAdds(body, cloned_parts_deactivated, parts, il, colliderPool, type);
        Forces.ApplyForces(body, cloned_parts_deactivated, root_parts, id, type);
        Rules.UpdateTargetSet(cloned_parts_deactivated, root_parts, type, id);
        MachineEvents.RaiseCubesDestroyed(false, playerID, targetPID, type, transform.parent, cloned_parts_deactivated, root_parts, il, parts);
        // lostHealth is zeroed only after every call above has been given the lists. Those calls
        // receive the parts with their accumulated lostHealth still set.
        for (int i = 0; i < root_parts.Count; i++)
        {
            root_parts[i].lostHealth = 0;
        }

        for (int i = 0; i < cloned_parts_deactivated.Count; i++)
        {
            cloned_parts_deactivated[i].lostHealth = 0;
        }
    }
    /// <summary>
    /// Whole-cluster path. It explodes at the centre of mass and zeroes and bursts every cube in
    /// storage, not just the hit ones. For a Player target it also hides the root object and raises
    /// a null record for the target.
    /// </summary>
    void UpdateTeamBaseParts(TargetRecord target, int playerID, int targetPID, ChunkStorage parts, Rigidbody body, Transform transform, ColliderPoolManager colliderPool, bool il, TargetType type)
    {
         SpawnCenterOfMassEffect(target.Body.worldCenterOfMass);

         FasterList<CubeData> chunksToExplode;
         int i;
         Transform baseObject = GameObjectUtility.GetRootObject(transform).transform;

         HashSet<CubeData> chunks = parts.GetAllCubes();
         chunksToExplode = null;
         // With an empty storage, chunksToExplode stays null. RaiseCubesDestroyed then receives
         // null instead of a list, and no part effects play.
         if (chunks.Count > 0)
         {
             chunksToExplode = new FasterList<CubeData>(chunks.Count);
             // Copied into an indexable list because the HashSet cannot be indexed, and
             // PlayDestructionEffects reads parts by index.
             chunksToExplode.AddRange(chunks.ToArray());
             for (i = 0; i < chunksToExplode.Count; i++)
             {
                 UpdatePartCloneVersion(chunksToExplode[i]);
             }

             // Only bases and fusion towers rebuild their chunk mesh. The root object is not
             // hidden for these types.
             if (type == TargetType.TeamBase || type== TargetType.FusionTower)
             {
                 ChunkMeshUpdater chunkMeshUpdater = body.GetComponent<ChunkMeshUpdater>();
                 if (chunkMeshUpdater != null)
                 {
                     chunkMeshUpdater.UpdateNodes(chunksToExplode, null);
                 }
             }

             PlayDestructionEffects(chunksToExplode, body, type, targetPID);
         }

         MachineEvents.RaiseCubesDestroyed(true, playerID, targetPID, type, transform.parent, chunksToExplode, null, il, parts);
        if(type == TargetType.Player)
        {
        baseObject.gameObject.SetActive(false);
        ContextEventBus.RaiseRecordAdded(targetPID, null);
        }
    }
    /// <summary>
    /// Registers the parts as destroyed against the cluster. Once the cluster counts as fully
    /// destroyed, the cluster is torn down and true is returned, which sends the caller down
    /// UpdateTeamBaseParts.
    /// </summary>
    bool TryToShowTeamBase(FasterList<CubeData> parts, CubeHierarchyBinder.ClusterKey clusterKey)
    {
        CubeSplitter.RegisterDestroyed(parts, clusterKey);

        if (CubeSplitter.IsClusterDestroyed(clusterKey))
        {
            CubeSplitter.DestroyCluster(parts, clusterKey);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Each part is looked up by grid position in storage. Its health and bonus health are zeroed
    /// and written back, its GameObject is hidden if it has one, and its machine is marked damaged.
    /// </summary>
    void DeactivateParts(FasterList<CubeData> playerParts, ChunkStorage storage)
    {
        {
            Cube cube;
            for (int i = 0; i < playerParts.Count; i++)
            {
                cube = storage.GetCube(playerParts[i].gridPosition);
                cube.GetData().health = 0;
                cube.GetData().bonusHealth = 0;
                storage.SetCubeData(cube.GetData());
                if (cube.GetGameObject() != null)
                {
                    cube.GetGameObject().SetActive(false);
                }

                playerParts[i].GetMachine().MarkDamaged();
            }
        }
    }
    /// <summary>
    /// Picks a burst size from the part count: under 50 gives 10, under 200 gives 20, under 1000
    /// gives 100, otherwise count/10. Only the under-50 case walks parts one by one. Larger counts
    /// emit one effect per slice of burstCount parts.
    /// </summary>
    public void PlayDestructionEffects(FasterList<CubeData> parts, Rigidbody body, TargetType type, int targetPlayerID)
    {
        // The two slots decide the protonium prefab variant for bases and fusion towers.
        int targetSlot = TeamStats.GetTargetSlot(type, targetPlayerID);
        int playerSlot = TeamStats.GetTargetSlot(TargetType.Player, TeamStats.GetPlayerSlot());
        int targetCount = parts.Count();
        if (targetCount == 0) return;

        bool haveToChange = false;

        int burstCount;
        if (targetCount < 50)
        {
            burstCount = 10;
            haveToChange = true;
        }
        else
            if (targetCount < 200)
            {
                burstCount = 20;
            }
            else
                if (targetCount < 1000)
                {
                    burstCount = 100;
                }
                else
                {
                    burstCount = targetCount/10;
                }
        int index = 0;
        // Under 50 parts on a player, each non-chassis part gets its own debris. Chassis parts are
        // gathered into groups of 10 and get one effect per group, sited at the group's first
        // part. Example: 23 chassis parts give bursts of 10, 10 and a leftover of 3 at the 21st
        // part.
        if (haveToChange)
        {
            CubeData last = null;
            foreach (CubeData p in parts)
            {
                // Bases and fusion towers never get per-part debris. All their parts go through
                // the grouping branch.
                if (type != TargetType.TeamBase && type != TargetType.FusionTower && p.GetCubeType().category != CubeCategory.Chassis)
                {
                    CreateDebrisAtPartLocation(p, body, type);
                }
                else
                {
                    if (last == null)
                    {
                        last = p;
                    }
                    index++;
                    if (index == burstCount)
                    {
                        // For bases the effect is placed at the 10th part of the group, not at the
                        // first.
                        if (type == TargetType.TeamBase || type == TargetType.FusionTower)
                        {
                            CreateDestructionParticuleFromPartData(p, body, type, playerSlot, targetSlot);
                        }
                        else
                        {
                            CreateDestructionParticuleFromPartData(last, burstCount, body, type, playerSlot, targetSlot);
                        }
                        last = null;
                        index = 0;
                    }
                }
            }

            // Flushes a partial group. At this point index holds how many parts that group has.
            if (last != null)
            {
                if (type == TargetType.TeamBase || type == TargetType.FusionTower)
                {
                    CreateDestructionParticuleFromPartData(last, body, type, playerSlot, targetSlot);
                }
                else
                {
                    CreateDestructionParticuleFromPartData(last, index, body, type, playerSlot, targetSlot);
                }
            }
        }
        else
        {
            // Example: 450 parts give burstCount 100, with slices starting at 0, 100, 200, 300 and
            // 400. The last slice emits min(100, 50) = 50.
            while (index < targetCount)
            {
                int count = Mathf.Min(burstCount, (targetCount - index));

                if (type == TargetType.TeamBase || type == TargetType.FusionTower)
                {
                    CreateDestructionParticuleFromPartData(parts[index], body, type, playerSlot, targetSlot);
                }
                else
                {
                    CreateDestructionParticuleFromPartData(parts[index], count, body, type, playerSlot, targetSlot);
                }
                index += burstCount;
            }
        }
    }
    /// <summary>
    /// The part's remaining health is added to lostHealth before it is zeroed. Example: health 40
    /// with lostHealth 10 becomes health 0 with lostHealth 50.
    /// </summary>
    void UpdatePartCloneVersion(CubeData part)
    {
        part.lostHealth += part.health;
        part.health = 0;
    }
    /// <summary>
    /// Emits amount particles from every child particle system of a pooled effect. Each such child
    /// is scaled in proportion to amount and tinted with the part's colour.
    /// </summary>
    void CreateDestructionParticuleFromPartData(CubeData part, int amount, Rigidbody body, TargetType type, int playerIDtemp, int targetID)
    {
        Transform targetTransform = body.transform;
        GameObject go;
        go = GivePrefabBasedOntype(type, playerIDtemp, targetID);
        go.SetActive(true);
        Transform effectTransform = go.transform;
        // The grid position is converted to world space through the body's transform, so the
        // effect appears where the part was.
        effectTransform.position = VoxelMath.GetWorldPosition(targetTransform, part.gridPosition, type);

        foreach (Transform transformChild in effectTransform)
        {
            if (transformChild.particleSystem != null)
            {
                transformChild.localScale = Vector3.one * (ConvertAmountToScale(amount) * 0.6666f);
                ParticleSystem particleSystem = transformChild.particleSystem;
                particleSystem.renderer.material.SetColor("_TintColor", part.color);
                particleSystem.Emit(amount);
            }
        }
    }
    /// <summary>
    /// Plays the effect's root particle system as-is, with no scaling, tint or emit count.
    /// </summary>
    void CreateDestructionParticuleFromPartData(CubeData part, Rigidbody body, TargetType type, int playerIDtemp, int targetID)
    {
        Transform targetTransform = body.transform;
        GameObject go;
        go = GivePrefabBasedOntype(type, playerIDtemp, targetID);
        go.SetActive(true);
        Transform effectTransform = go.transform;
        effectTransform.position = VoxelMath.GetWorldPosition(targetTransform, part.gridPosition, type);
        ParticleSystem particleEffect = go.particleSystem;
        particleEffect.Play();
    }
    /// <summary>
    /// Players always get the dead-cube effect. Bases and fusion towers get the _N variant when the
    /// target slot is -1, the _E variant when it differs from the player slot, and the plain
    /// variant when it matches.
    /// </summary>
    GameObject GivePrefabBasedOntype(TargetType type, int playerIDtemp, int targetID)
    {
        if (type == TargetType.Player)
        {
            return PoolService.Use(prefabBrickDeadCube, null, (go2) =>
            {
                go2.SetActive(false);
                AutoRecycleBehaviour autoRecycle = go2.AddComponent<AutoRecycleBehaviour>();
                autoRecycle.SetPool(this.PoolService);
            });
        }
        else
        {
            if (type == TargetType.TeamBase || type == TargetType.FusionTower)
            {
                if (targetID == -1)
                {
                    return PoolService.Use(prefabProtoniumDestroy_N, null, (go2) =>
                    {
                        go2.SetActive(false);
                        AutoRecycleBehaviour autoRecycle = go2.AddComponent<AutoRecycleBehaviour>();
                        autoRecycle.SetPool(this.PoolService);
                    });
                }
                else
                if (targetID != playerIDtemp)
                {
                    return PoolService.Use(prefabProtoniumDestroy_E, null, (go2) =>
                    {
                        go2.SetActive(false);
                        AutoRecycleBehaviour autoRecycle = go2.AddComponent<AutoRecycleBehaviour>();
                        autoRecycle.SetPool(this.PoolService);
                    });
                }
                else
                {
                    return PoolService.Use(prefabProtoniumDestroy, null, (go2) =>
                    {
                        go2.SetActive(false);
                        AutoRecycleBehaviour autoRecycle = go2.AddComponent<AutoRecycleBehaviour>();
                        autoRecycle.SetPool(this.PoolService);
                    });
                }
            }
        }
        // Any other type gets the prefab field itself rather than a pooled instance.
        return prefabBrickDeadCube;
    }
    /// <summary>
    /// Debris is placed at the body's position plus its rotation applied to the part's local grid
    /// position.
    /// </summary>
    void CreateDebrisAtPartLocation(CubeData part, Rigidbody body, TargetType type)
    {
        Transform playerTransform = body.transform;
        GameObject go = PoolService.Use(prefabDebris, null, (go2) =>
        {
            go2.SetActive(false);
            AutoRecycleBehaviour autoRecycle = go2.AddComponent<AutoRecycleBehaviour>();
            autoRecycle.SetPool(this.PoolService);
        });
        go.SetActive(true);
        Transform effectTransform = go.transform;
        effectTransform.position = playerTransform.position + playerTransform.rotation * VoxelMath.ToWorldPosition(part.gridPosition, type);
        ParticleSystem particleEffect = go.particleSystem;
        // Simulating zero seconds with restart set rewinds a reused pooled system before it plays
        // again.
        particleEffect.Simulate(0f, true, true);
        particleEffect.Play(true);
    }
    /// <summary>
    /// Scale is linear in amount, divided by a fixed constant.
    /// </summary>
    float ConvertAmountToScale(float amount)
    {
        return (amount/ 715094144f);
    }
    /// <summary>
    /// Also used by UpdateTeamBaseParts. It returns the pooled instance, already positioned and
    /// playing.
    /// </summary>
    public GameObject SpawnCenterOfMassEffect(Vector3 position)
    {
        GameObject go = PoolService.Use(PrefabProvider.explosionPrefab, null, (go2) =>
        {
            go2.SetActive(false);
            AutoRecycleBehaviour autoRecycle = go2.AddComponent<AutoRecycleBehaviour>();
            autoRecycle.SetPool(this.PoolService);
        });

        go.transform.position = position;
        go.SetActive(true);

        ParticleSystem particleEffect = go.particleSystem;
        particleEffect.Simulate(0f, true, true);
        particleEffect.particleSystem.Play(true);

        return go;
    }
    /// <summary>
    /// Only reacts when the event's filter holds a Player target for the event's id.
    /// </summary>
    private void OnPairChanged(PairChangedEvent ote)
    {
        if (ote.targetFilter.Contains(TargetType.Player, ote.targetId))
            ProcessOnPlayerExplosion(ote.targetId, ote.name, ote.objectProvider, ote.cameraProbe);
    }

    /// <summary>
    /// The entity ID is mapped to the player's extra ID to fetch its object. A RecycleCommand is
    /// built and run only when that object exists. The machine-destroyed event is raised either
    /// way.
    /// </summary>
    private void ProcessOnPlayerExplosion(int entityID, string name, TargetObjectProvider objectProvider, CameraProbe probe)
    {
        int playerEntityID = TeamResolver.GetExtra(TargetType.Player, entityID);
        GameObject go = objectProvider.GetObject(TargetType.Player, playerEntityID);
        if (go != null)
        {
            RecycleCommand command = Factory.Build<RecycleCommand>(new object[] { entityID });
            command.Execute();
        }
        MachineEvents.RaiseMachineDestroyed(entityID, name, probe);
    }
}
