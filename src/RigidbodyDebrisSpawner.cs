/*
 * Keeps state for each rigidbody so that cube additions and removals on a body are batched and
 * applied one frame later. Each Queue call shows or hides collider nodes at once, adds the cubes
 * to the body's pending lists and restarts a delayed task, so several calls within one frame end
 * in a single UpdateBody. UpdateBody rebuilds pooled colliders under the body and passes the
 * pending changes, with the stored body properties, to PhysicsBodyBuilder. The task then clears
 * the pending lists. PlaceBodyTransforms rebuilds the colliders immediately, without queuing.
 */
using System.Collections;
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.Tasks;
using UnityEngine;

internal sealed class RigidbodyDebrisSpawner
{
    /// <summary>
    /// Marker stored in bodyProperties.Cap to mean that no properties are captured. It is
    /// uint.MaxValue converted to float.
    /// </summary>
    const float UNSET_VALUE = uint.MaxValue;

    /// <summary>
    /// Entries are created on first use and never removed here, so they live as long as this
    /// spawner.
    /// </summary>
    Dictionary<Rigidbody, BodyState> _bodyStates = new Dictionary<Rigidbody, BodyState>();

    [Inject]
    internal GameObjectPool Pool { private get; set; }

    public void QueueAdds(Rigidbody body, FasterList<CubeData> cubes, ChunkStorage storage, bool isLocal, ColliderPoolManager colliders, TargetType targetType)
    {
        if (cubes.Count > 0)
            colliders.ShowNodes(cubes);

        BodyState state = GetBodyState(body);
        state.pendingAdds.AddRange(cubes);

        // Stopping the previous task and starting a new one on the same state keeps the lists
        // built up so far, so only the last task started applies them.
        if (state.task != null)
            state.task.Stop();

        state.task = TaskRunner.Instance.CreateTask().Start(UpdateNextFrame(body, storage, state, targetType, isLocal, colliders), true);
    }

    public void QueueRemovals(Rigidbody body, FasterList<CubeData> cubes, ChunkStorage storage, bool isLocal, ColliderPoolManager colliders, TargetType targetType)
    {
        if (cubes.Count > 0)
            colliders.HideNodes(cubes);

        BodyState state = GetBodyState(body);
        state.pendingRemovals.AddRange(cubes);

        if (state.task != null)
            state.task.Stop();

        state.task = TaskRunner.Instance.CreateTask().Start(UpdateNextFrame(body, storage, state, targetType, isLocal, colliders), true);
    }

    internal void RefreshBodyProperties(Rigidbody body)
    {
        BodyState state = GetBodyState(body);

        // Copies angular drag, drag, centre of mass and mass only while the marker is set. The
        // values taken at the first refresh after an update are kept until the next update resets
        // the marker.
        if (state.bodyProperties.Cap == UNSET_VALUE)
        {
            SpreadData properties = state.bodyProperties;
            properties.MinDistance = body.angularDrag;
            properties.Cap = body.drag;
            properties.Offset = body.centerOfMass;
            properties.MaxDistance = body.mass;
            state.bodyProperties = properties;
        }
    }

    public void PlaceBodyTransforms(Rigidbody body, FasterList<CubeData> cubes, bool isLocal, ColliderPoolManager colliders, TargetType targetType)
    {
        int layer = GetLayer(isLocal, targetType);
        float colliderScale = GetColliderScale(isLocal, targetType);

        if (cubes.Count > 0)
            colliders.HideNodes(cubes);

        Transform[] transforms = colliders.BuildColliders(layer, colliderScale, Pool);
        if (transforms != null)
            PhysicsBodyBuilder.ReparentChildren(body.transform, transforms);
    }

    BodyState GetBodyState(Rigidbody body)
    {
        BodyState state;

        if (!_bodyStates.TryGetValue(body, out state))
        {
            BodyState newState = new BodyState();
            _bodyStates[body] = newState;
            state = newState;
        }

        return state;
    }

    IEnumerator UpdateNextFrame(Rigidbody body, ChunkStorage storage, BodyState state, TargetType targetType, bool isLocal, ColliderPoolManager colliders)
    {
        // Waits one frame, so changes queued during the current frame are applied together.
        yield return null;

        // A destroyed or inactive body gets no update, but its pending lists are still cleared and
        // the marker reset, so those changes are dropped.
        if (body != null && body.gameObject.activeSelf)
            UpdateBody(body, storage, targetType, state, isLocal, colliders);

        state.pendingAdds.Clear();
        state.pendingRemovals.Clear();
        state.bodyProperties.Cap = UNSET_VALUE;
    }

    void UpdateBody(Rigidbody body, ChunkStorage storage, TargetType targetType, BodyState state, bool isLocal, ColliderPoolManager colliders)
    {
        int layer = GetLayer(isLocal, targetType);
        float colliderScale = GetColliderScale(isLocal, targetType);

        Transform[] transforms = colliders.BuildColliders(layer, colliderScale, Pool);
        if (transforms != null)
            PhysicsBodyBuilder.ReparentChildren(body.transform, transforms);

        FasterList<CubeData> adds = state.pendingAdds;
        FasterList<CubeData> removals = state.pendingRemovals;
        int previousCount = storage.GetCubes().Count;
        // Expected cube count after the batch. For example, 100 stored cubes with 5 adds and 3
        // removals give 102.
        int newCount = previousCount + adds.Count - removals.Count;

        PhysicsBodyBuilder.ApplyMotionTo(body, adds, removals, previousCount, newCount, targetType, state.bodyProperties);
    }

    static int GetLayer(bool isLocal, TargetType targetType)
    {
        // Team bases and fusion towers use fixed layers whatever isLocal is. Other targets choose
        // a layer by locality first and then by AppFlags.
        if (targetType == TargetType.TeamBase)
            return Layers.LayerIndex19;

        if (targetType == TargetType.FusionTower)
            return Layers.LayerIndex21;

        int layer;
        if (isLocal)
            layer = Layers.LayerIndex02;
        else if (!AppFlags.IsActive())
            layer = Layers.LayerIndex06;
        else
            layer = Layers.LayerIndex04;

        return layer;
    }

    static float GetColliderScale(bool isLocal, TargetType targetType)
    {
        // Bases, towers and local bodies get scale 3. All other bodies get 5 whether or not
        // AppFlags is active.
        if (targetType == TargetType.TeamBase || targetType == TargetType.FusionTower)
            return 3f;

        float scale;
        if (isLocal)
            scale = 3f;
        else if (AppFlags.IsActive())
            scale = 5f;
        else
            scale = 5f;

        return scale;
    }

    /// <summary>
    /// Changeable bookkeeping for one body, shared between the queue methods and the body's running
    /// task.
    /// </summary>
    sealed class BodyState
    {
        public TaskRoutine task;
        public FasterList<CubeData> pendingAdds;
        public FasterList<CubeData> pendingRemovals;
        public SpreadData bodyProperties;

        public BodyState()
        {
            pendingAdds = new FasterList<CubeData>();
            pendingRemovals = new FasterList<CubeData>();
            bodyProperties = new SpreadData();
        }
    }
}
