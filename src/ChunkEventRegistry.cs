/*
 * Lets subscribers listen for four cube-list events keyed by two integers and a target type.
 * Dispatch fires despawned for the newItems list, then spawned for the forsaleItems list, then
 * finished; DispatchBatch forwards a single list directly. Every event starts with an empty
 * delegate, so firing with no listeners does nothing.
 */
using System;

internal sealed class ChunkEventRegistry
{
    event Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> _spawned = (a, b, c, g) => {};

    public void AddSpawnedListener(Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> val)
    {
        _spawned += val;
    }

    public void RemoveSpawnedListener(Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> val)
    {
        _spawned -= val;
    }
    
    event Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> _despawned = (a, b, c, g) => {};

    public void AddDespawnedListener(Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> val)
    {
        _despawned += val;
    }

    public void RemoveDespawnedListener(Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> val)
    {
        _despawned -= val;
    }

    event Action<int, int> _finished = (a, b) => {};

    public void AddFinishedListener(Action<int, int> val)
    {
        _finished += val;
    }

    public void RemoveFinishedListener(Action<int, int> val)
    {
        _finished -= val;
    }

    event Action<int, Svelto.DataStructures.FasterList<CubeData>> _batch = (a, b) => {};

    public void AddBatchListener(Action<int, Svelto.DataStructures.FasterList<CubeData>> val)
    {
        _batch += val;
    }

    public void RemoveBatchListener(Action<int, Svelto.DataStructures.FasterList<CubeData>> val)
    {
        _batch -= val;
    }
    
    public void Dispatch(int a, int b, Svelto.DataStructures.FasterList<CubeData> newItems, Svelto.DataStructures.FasterList<CubeData> forsaleItems, TargetType g)
    {
        // Empty lists are skipped, so with newItems empty and forsaleItems holding three cubes,
        // only spawned and then finished fire; both lists must be non-null.
        if (newItems.Count > 0)
        {
            _despawned(a, b, newItems, g);
        }

        if (forsaleItems.Count > 0)
        {
            _spawned(a, b, forsaleItems, g);
        }

        // Always fires last, after any list events.
        _finished(a, b);
    }

    public void DispatchBatch(int a, Svelto.DataStructures.FasterList<CubeData> b) {
        // Fires even for an empty list, unlike Dispatch.
        _batch(a, b);
    }

    // The names the health and effects code gives the events above: cubes brought back from
    // destruction are respawned (despawned above), cubes that only regained health are healed
    // (spawned above), and a whole machine's cubes respawned at once are repaired (batch above).
    public void AddCubesRespawnedListener(Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> val)
    {
        AddDespawnedListener(val);
    }

    public void RemoveCubesRespawnedListener(Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> val)
    {
        RemoveDespawnedListener(val);
    }

    public void AddCubesHealedListener(Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> val)
    {
        AddSpawnedListener(val);
    }

    public void RemoveCubesHealedListener(Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> val)
    {
        RemoveSpawnedListener(val);
    }

    public void AddCubesDestroyedListener(Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> val)
    {
        AddSpawnedListener(val);
    }

    public void RemoveCubesDestroyedListener(Action<int, int, Svelto.DataStructures.FasterList<CubeData>, TargetType> val)
    {
        RemoveSpawnedListener(val);
    }

    public void RegisterCubesRepairedListener(Action<int, Svelto.DataStructures.FasterList<CubeData>> val)
    {
        AddBatchListener(val);
    }

    public void NotifyCubesHealed(int a, int b, Svelto.DataStructures.FasterList<CubeData> newItems, Svelto.DataStructures.FasterList<CubeData> forsaleItems, TargetType g)
    {
        Dispatch(a, b, newItems, forsaleItems, g);
    }

    public void NotifyCubesRespawned(int a, Svelto.DataStructures.FasterList<CubeData> b)
    {
        DispatchBatch(a, b);
    }
}
