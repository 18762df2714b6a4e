/*
 * Merges chassis cubes into combined chunk meshes under one root object and keeps their material
 * state in step through a ChunkMeshUpdater. Added chassis cubes wait in a pending set until 300
 * have gathered, then are combined in one batch. A grid move or RebuildChunks discards all chunks
 * and combines every stored cube again. Removals of already combined cubes, and the additions and
 * removals that callers queue, are handed to the updater, mostly by a looping task that drains the
 * queues after each yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

internal sealed class ChunkMeshManager : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction {
    private GameObject chunkRoot;
    private ChunkMeshUpdater meshUpdater;
    /// <summary>
    /// Chassis cubes added since the last combine and not yet in any chunk mesh. Whether Remove
    /// finds a cube here is how the removal handlers tell a pending cube from a combined one.
    /// </summary>
    private HashSet<CubeData> pendingCubes = new HashSet<CubeData>();
    /// <summary>
    /// Filled by the batch RestoreMaterials and emptied either by the update loop or by the
    /// single-cube RestoreMaterials, which flushes it whole.
    /// </summary>
    private Svelto.DataStructures.FasterList<CubeData> restoreQueue = new Svelto.DataStructures.FasterList<CubeData>();
    private Svelto.DataStructures.FasterList<CubeData> additionQueue = new Svelto.DataStructures.FasterList<CubeData>();
    private Svelto.DataStructures.FasterList<CubeData> removalQueue = new Svelto.DataStructures.FasterList<CubeData>();
    /// <summary>
    /// Starts as an empty delegate so it can be invoked without a null check.
    /// </summary>
    private Action changeListeners = () => { };
    private ChunkStorage cubeViews;
    private CubeCollection chunkEvents;
    private GridPieceMover gridEvents;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChangeListener(Action listener) {
        changeListeners += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChangeListener(Action listener) {
        changeListeners -= listener;
    }

    [Svelto.IoC.Inject]
    internal ChunkStorage CubeViews {
        private get { return this.cubeViews; }
        set { this.cubeViews = value; }
    }

    [Svelto.IoC.Inject]
    internal CubeCollection ChunkEvents {
        private get { return this.chunkEvents; }
        set { this.chunkEvents = value; }
    }

    [Svelto.IoC.Inject]
    internal GridPieceMover GridEvents {
        private get { return this.gridEvents; }
        set { this.gridEvents = value; }
    }

    /// <summary>
    /// Creates chunkRoot and meshUpdater, which every later member relies on. It then subscribes to
    /// the clear and move events and starts the queue-draining loop.
    /// </summary>
    public void OnDependenciesInjected() {
        this.chunkRoot = new GameObject(StringResolver.ResolveString(85279862));
        this.meshUpdater = this.chunkRoot.AddComponent<ChunkMeshUpdater>();
        this.ChunkEvents.AddCubesClearedListener(this.ClearChunks);
        this.GridEvents.AddMovedListener(this.OnGridMoved);
        TaskRunner.Instance.Run(this.RunUpdateLoop(), true);
    }

    public void OnFrameworkDestroyed() {
        this.ChunkEvents.RemoveCubesClearedListener(this.ClearChunks);
        this.GridEvents.RemoveMovedListener(this.OnGridMoved);
    }

    /// <summary>
    /// Pending cubes get their colour updaters reset first, because the rebuild clears the pending
    /// set and combines them along with every other stored cube.
    /// </summary>
    private void OnGridMoved(Int3 offset) {
        foreach (CubeData cube in this.pendingCubes) {
            GameObject cubeObject = this.CubeViews.GetCubeObject(cube.GridPosition);
            CubeColorUpdater colorUpdater = cubeObject.GetComponent<CubeColorUpdater>();
            colorUpdater.Reset();
        }
        this.RebuildChunks();
    }

    internal void OnCubeRemoved(CubeData cube) {
        // Remove returns false when the cube was not pending, that is, already combined, and only
        // then are its materials restored; a pending cube is just dropped from the set.
        if ((cube.GetPersistentData().category == CubeCategory.Chassis) && (this.pendingCubes.Remove(cube) == false)) {
            this.RestoreMaterials(cube);
        }
    }

    internal void OnCubesRemoved(IList<CubeData> cubes) {
        Svelto.DataStructures.FasterList<CubeData> removed = new Svelto.DataStructures.FasterList<CubeData>();
        for (int i = 0; i < cubes.Count; i++) {
            CubeData cube = cubes[i];
            if ((cube.GetPersistentData().category == CubeCategory.Chassis) && (this.pendingCubes.Remove(cube) == false)) {
                removed.Add(cube);
            }
        }
        // Unlike the single-cube handler, restores found here are only queued and are applied on
        // the update loop's next pass.
        if (removed.Count > 0) {
            this.RestoreMaterials(removed);
        }
    }

    internal void OnCubeAdded(CubeData cube) {
        if (cube.GetPersistentData().category == CubeCategory.Chassis) {
            this.pendingCubes.Add(cube);
            // Example: the 300th chassis cube triggers the batch. All 300 get their colour
            // updaters reset, listeners are notified, the cubes are combined and the set is
            // emptied for the next batch.
            if (this.pendingCubes.Count >= 300) {
                Svelto.DataStructures.FasterList<CubeTransform> transforms = new Svelto.DataStructures.FasterList<CubeTransform>();
                this.CollectTransforms(this.CubeViews, this.pendingCubes, transforms);
                foreach (CubeData pending in this.pendingCubes) {
                    GameObject cubeObject = this.CubeViews.GetCubeObject(pending.GridPosition);
                    CubeColorUpdater colorUpdater = cubeObject.GetComponent<CubeColorUpdater>();
                    colorUpdater.Reset();
                }
                this.changeListeners();
                CubeChunkCombiner.UpdateCombinedObject(this.chunkRoot, this.meshUpdater, transforms, null, TargetType.Player);
                this.pendingCubes.Clear();
            }
        }
    }

    public void ClearChunks() {
        CubeChunkCombiner.ClearCache();
        // Unity defers Destroy to the end of the frame, so childCount does not shrink while this
        // loop runs.
        for (int i = 0; i < this.chunkRoot.transform.childCount; i++) {
            UnityEngine.Object.Destroy(this.chunkRoot.transform.GetChild(i).gameObject);
        }
        this.pendingCubes.Clear();
    }

    public void RebuildChunks() {
        this.ClearChunks();
        Svelto.DataStructures.FasterList<CubeTransform> transforms = new Svelto.DataStructures.FasterList<CubeTransform>();
        this.CollectTransforms(this.CubeViews, this.CubeViews.GetAllCubes(), transforms);
        // With no chassis cubes in storage, listeners are not notified and nothing is combined.
        if (transforms.Count > 0) {
            this.changeListeners();
            CubeChunkCombiner.UpdateCombinedObject(this.chunkRoot, this.meshUpdater, transforms, null, TargetType.Player);
        }
    }

    private void CollectTransforms(ChunkStorage storage, HashSet<CubeData> cubes, Svelto.DataStructures.FasterList<CubeTransform> transforms) {
        foreach (CubeData cube in cubes) {
            // Re-checks the category so callers can pass mixed sets. An exception for one cube is
            // logged and reported, and only that cube is left out.
            try {
                if (cube.GetPersistentData().category == CubeCategory.Chassis) {
                    Transform cubeTransform = storage.GetCubeObject(cube.GridPosition).transform;
                    transforms.Add(new CubeTransform(cubeTransform, cube));
                }
            } catch (Exception exception) {
                Utility.Console.Log(StringResolver.ResolveString(85275753) + cube.GridPosition + StringResolver.ResolveString(85318533) + exception.Message);
                ErrorReporter.ReportError(StringResolver.ResolveString(85275709), cube.GridPosition + StringResolver.ResolveString(85318533) + exception.Message, null, null);
            }
        }
    }

    /// <summary>
    /// True when the cube is not in the pending set, whether it is already combined, was cleared,
    /// or was never added as a chassis cube.
    /// </summary>
    public bool IsUnregistered(CubeData cube) {
        return this.pendingCubes.Contains(cube) == false;
    }

    public void QueueRemoval(CubeData cube) {
        this.removalQueue.Add(cube);
    }

    public void QueueRemoval(Svelto.DataStructures.FasterList<CubeData> cubes) {
        this.removalQueue.AddRange(cubes);
    }

    public void QueueAddition(Svelto.DataStructures.FasterList<CubeData> cubes) {
        this.additionQueue.AddRange(cubes);
    }

    public void QueueAddition(CubeData cube) {
        this.additionQueue.Add(cube);
    }

    /// <summary>
    /// Flushes at once: the cube joins whatever the batch overload already queued, and the whole
    /// queue goes to RemoveNodes together.
    /// </summary>
    private void RestoreMaterials(CubeData cube) {
        this.restoreQueue.Add(cube);
        this.meshUpdater.RemoveNodes(this.restoreQueue);
        this.restoreQueue.Clear();
    }

    private void RestoreMaterials(Svelto.DataStructures.FasterList<CubeData> cubes) {
        this.restoreQueue.AddRange(cubes);
    }

    /// <summary>
    /// Yielding first batches everything queued during a step. Additions and removals go in one
    /// ApplyNodeStates call before restores are sent to RemoveNodes.
    /// </summary>
    private IEnumerator RunUpdateLoop() {
        while (true) {
            yield return null;
            if ((this.additionQueue.Count > 0) || (this.removalQueue.Count > 0)) {
                this.meshUpdater.ApplyNodeStates(this.additionQueue, this.removalQueue);
                this.additionQueue.Clear();
                this.removalQueue.Clear();
            }
            if (this.restoreQueue.Count > 0) {
                this.meshUpdater.RemoveNodes(this.restoreQueue);
                this.restoreQueue.Clear();
            }
        }
    }
}
