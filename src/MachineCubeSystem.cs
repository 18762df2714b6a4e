/*
 * Restores the cubes of a target's machine after healing or respawn. UpdateTargetGroups walks
 * per-target records and feeds each one to ApplyHealing. ApplyHealing sorts the hit cubes by heal
 * amount and reconnects the fully healed ones to attached neighbours. It then passes both groups
 * through the rigidbody, hierarchy, physics, effect and event services and clears the heal
 * amounts. RebuildCubeLinks runs a similar pipeline for a given set of cubes, sorting them by zero
 * health, and ResetCubeGroup restores all of a target's cubes to full health. All of these share
 * the static scratch lists.
 */
using System;
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class MachineCubeSystem
{
    /// <summary>
    /// These static scratch lists are shared by every instance and every call. They are filled and
    /// emptied within a single call, so their contents mean nothing between calls, and the methods
    /// must not run overlapping.
    /// </summary>
    readonly static FasterList<CubeData> s_HealedCubes = new FasterList<CubeData>();
    readonly static FasterList<CubeData> s_RevivedCubes = new FasterList<CubeData>();
    readonly static FasterList<CubeData> s_UnattachedCubes = new FasterList<CubeData>();

    [Inject]
    internal ChunkEventRegistry EventDispatcher { private get; set; }
    [Inject]
    internal TargetRegistry TargetLookup { private get; set; }
    [Inject]
    internal BodyLookup RigidbodyProvider { private get; set; }
    [Inject]
    internal TargetAssignments MassQuery { private get; set; }
    [Inject]
    internal TargetIndexTable TargetValueProvider { private get; set; }
    [Inject]
    internal CameraProbe VisualUpdater { private get; set; }
    [Inject]
    internal HealingDistributor EffectPlayer { private get; set; }
    [Inject]
    internal RigidbodyDebrisSpawner TransformUpdater { private get; set; }
    [Inject]
    internal CubePhysicsApplier PhysicsApplier { private get; set; }
    [Inject]
    internal CubeHierarchyBinder HierarchyBinder { private get; set; }
    [Inject]
    internal ClusterMapService LinkResolver { private get; set; }
    [Inject]
    internal ICommandFactory StateTracker { private get; set; }
    [Inject]
    internal ButtonService BuildCatalog { private get; set; }
    [Inject]
    internal TargetProgressTracker RemovalHandler { private get; set; }

    /// <summary>
    /// Returns true when at least one record's target index is a player slot; a null or empty
    /// dictionary gives false. Every lookup uses the player target type, while sourceType is only
    /// passed on to the heal notification.
    /// </summary>
    public bool UpdateTargetGroups(Dictionary<int, TargetRecord> records, int sender, TargetType sourceType)
    {
        bool anyPlayerSlot = false;
        if (records == null)
        {
            return false;
        }
        int targetId, index;
        TargetRecord record;
        ColliderPoolManager colliderPool;
        foreach (KeyValuePair<int, TargetRecord> entry in records)
        {
            targetId = entry.Key;
            index = TargetValueProvider.Get(TargetType.Player, targetId);
            record = entry.Value;
            colliderPool = TargetLookup.Lookup(TargetType.Player, targetId);
            bool isPlayerSlot = MassQuery.IsPlayerSlot(index);
            if (isPlayerSlot)
            {
                anyPlayerSlot = true;
            }
            ApplyHealing(record, sender, index, targetId, isPlayerSlot, false, colliderPool, TargetType.Player, sourceType);
        }
        return anyPlayerSlot;
    }

    /// <summary>
    /// Needs a record with a body; without one, the method returns before touching the scratch
    /// lists.
    /// </summary>
    private void ApplyHealing(TargetRecord record, int sender, int index, int targetId, bool isPlayerSlot, bool reserved, ColliderPoolManager colliderPool, TargetType targetType, TargetType sourceType)
    {
        Rigidbody rigidbody;
        ChunkStorage storage = VisualUpdater.GetStorage(targetType, targetId);
        if (record.Body == null)
        {
            return;
        }
        s_HealedCubes.Clear();
        s_RevivedCubes.Clear();
        // Sorts the hit cubes by heal amount. With maxHealth 100, a cube whose healAmount is 100
        // goes to the revived list and needs reconnecting, while one at 40 goes to the healed
        // list.
        foreach (CubeData cube in record.hitCounts.Keys)
        {
            if (cube.healAmount == cube.maxHealth)
            {
                s_RevivedCubes.Add(cube);
            }
            else
            {
                s_HealedCubes.Add(cube);
            }
        }
        rigidbody = RigidbodyProvider.GetRigidbody(targetType, targetId);
        Transform bodyTransform = rigidbody.transform;
        if (bodyTransform == null)
        {
            Debug.LogException(new Exception(StringResolver.ResolveString(85312856)));
            return;
        }
        TransformUpdater.RefreshBodyProperties(rigidbody);
        // Reconnecting first prunes cubes that have no attached neighbour from the revived list.
        // Binding and every later step therefore see only cubes that were given a parent.
        if (s_RevivedCubes.Count > 0)
        {
            ReconnectCubes(s_RevivedCubes, storage, targetId);
            HierarchyBinder.Bind(s_RevivedCubes, LinkResolver.Lookup(targetType, targetId));
        }
        TransformUpdater.QueueRemovals(rigidbody, s_RevivedCubes, storage, isPlayerSlot, colliderPool, TargetType.Player);
        PhysicsApplier.Apply(rigidbody, s_RevivedCubes, s_HealedCubes, targetId, TargetType.Player);
        EffectPlayer.RefreshTargetSet(s_RevivedCubes, s_HealedCubes, targetType, targetId);
        EventDispatcher.NotifyCubesHealed(sender, index, s_RevivedCubes, s_HealedCubes, sourceType);
        // Heal amounts are cleared only after the transform, physics, effect and event services
        // have run, so those services can still read them. The next heal then starts from zero.
        for (int i = 0; i < s_RevivedCubes.Count; i++)
        {
            s_RevivedCubes[i].healAmount = 0;
        }
        for (int i = 0; i < s_HealedCubes.Count; i++)
        {
            s_HealedCubes[i].healAmount = 0;
        }
    }

    /// <summary>
    /// Puts every cube in the target's storage back to full health with no hits, damage or detached
    /// state. Chassis cubes are restored but left out of the respawn notification, which is only
    /// sent for player targets. A new list is built on each call instead of reusing a static
    /// buffer.
    /// </summary>
    public void ResetCubeGroup(TargetType targetType, int targetId)
    {
        ChunkStorage storage = VisualUpdater.GetStorage(targetType, targetId);
        HashSet<CubeData> cubes = storage.GetAllCubes();
        FasterList<CubeData> respawnedCubes = new FasterList<CubeData>();
        foreach (CubeData cube in cubes)
        {
            cube.health = cube.maxHealth;
            cube.hitCount = 0;
            cube.healAmount = 0;
            cube.lastDamage = 0;
            cube.GetConnection().isDetached = false;
            if (cube.GetCubeInfo().category != CubeCategory.Chassis)
            {
                respawnedCubes.Add(cube);
            }
        }
        if (targetType == TargetType.Player)
        {
            EventDispatcher.NotifyCubesRespawned(targetId, respawnedCubes);
        }
    }

    internal void RebuildCubeLinks(HashSet<CubeData> cubes, TargetType targetType, int targetId)
    {
        FasterList<CubeData> respawnedCubes;
        Rigidbody rigidbody;
        ChunkStorage storage = VisualUpdater.GetStorage(targetType, targetId);
        respawnedCubes = new FasterList<CubeData>();
        s_RevivedCubes.Clear();
        s_HealedCubes.Clear();
        foreach (CubeData cube in cubes)
        {
            // Health is tested before the next line resets it; reversing the order would put every
            // cube in the healed list. For example, a cube at 0 health goes to the revived list
            // and one at 30 of 100 goes to the healed list, and both end at 100.
            if (cube.health == 0)
            {
                s_RevivedCubes.Add(cube);
            }
            else
            {
                s_HealedCubes.Add(cube);
            }
            cube.health = cube.maxHealth;
            if (cube.GetCubeInfo().category != CubeCategory.Chassis)
            {
                respawnedCubes.Add(cube);
            }
        }
        rigidbody = RigidbodyProvider.GetRigidbody(targetType, targetId);
        int index = TargetValueProvider.Get(targetType, targetId);
        bool isPlayerSlot = MassQuery.IsPlayerSlot(index);
        ColliderPoolManager colliderPool = TargetLookup.Lookup(targetType, targetId);
        if (s_RevivedCubes.Count > 0)
        {
            ReconnectCubes(s_RevivedCubes, storage, targetId);
            HierarchyBinder.Bind(s_RevivedCubes, LinkResolver.Lookup(targetType, targetId));
        }
        // Unlike ApplyHealing, this path places body transforms rather than queuing removals and
        // uses the given target type throughout. It also sends no heal notification and leaves
        // heal amounts untouched.
        TransformUpdater.PlaceBodyTransforms(rigidbody, s_RevivedCubes, isPlayerSlot, colliderPool, targetType);
        PhysicsApplier.Apply(rigidbody, s_RevivedCubes, s_HealedCubes, targetId, targetType);
        EffectPlayer.RefreshTargetSet(s_RevivedCubes, s_HealedCubes, targetType, targetId);
        if (targetType == TargetType.Player)
        {
            EventDispatcher.NotifyCubesRespawned(targetId, respawnedCubes);
        }
    }

    /// <summary>
    /// Links each cube both ways with every neighbour that is not detached and parents it to the
    /// one with the lowest depth. With depths 3, 1 and 1, the strict comparison keeps the first 1,
    /// at index 1. A cube with no such neighbour is not restored: its health and heal amount drop
    /// to zero and it is removed from the caller's list.
    /// </summary>
    private void ReconnectCubes(FasterList<CubeData> cubes, ChunkStorage storage, int targetId)
    {
        for (int i = 0; i < cubes.Count; i++)
        {
            CubeData cube = cubes[i];
            FasterList<CubeConnection> neighbours = cube.GetConnection().GetNeighbours();
            int bestDepth = int.MaxValue;
            int bestIndex = -1;
            for (int j = 0; j < neighbours.Count; j++)
            {
                CubeConnection neighbour = neighbours[j];
                if (!neighbour.isDetached)
                {
                    cube.GetConnection().Connect(neighbour);
                    neighbour.Connect(cube.GetConnection());
                    if (neighbour.GetDepth() < bestDepth)
                    {
                        bestDepth = neighbours[j].GetDepth();
                        bestIndex = j;
                    }
                }
            }
            if (bestIndex != -1)
            {
                storage.Restore(cube);
                cube.GetConnection().SetParent(neighbours[bestIndex]);
                cube.GetConnection().isDetached = false;
                GameObject cubeObject = storage.GetCubeObject(cube.instanceId);
                if (cubeObject != null)
                {
                    cubeObject.SetActive(true);
                }
            }
            else
            {
                s_UnattachedCubes.Add(cube);
                cube.health = 0;
                cube.healAmount = 0;
            }
        }
        // Removal waits until the main loop has finished so that the loop's indices stay valid.
        // The unattached cubes then go to the effect service with no healed list, and the buffer
        // is cleared for the next call.
        for (int k = s_UnattachedCubes.Count - 1; k >= 0; k--)
        {
            cubes.UnorderredRemove(s_UnattachedCubes[k]);
        }
        if (s_UnattachedCubes.Count > 0)
        {
            EffectPlayer.UpdateTargetSet(s_UnattachedCubes, null, TargetType.Player, targetId);
        }
        s_UnattachedCubes.Clear();
    }
}
