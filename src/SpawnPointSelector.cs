/*
 * Hands out spawn points per world. SetSpawningPoints registers a world's point array once. Each
 * GetSpawningPoint call picks a free index, marks it taken in that world's used set and returns
 * the point. Taken indices stay taken, so successive calls spread players over different points.
 */
using Svelto.DataStructures;
using System.Collections.Generic;

internal sealed class SpawnPointSelector : SpawnPointProvider
{
    [Svelto.IoC.Inject]
    public CameraProbe SpawnRoster { private get; set; }

    Dictionary<int, SpawningPoint[]> _points = new Dictionary<int, SpawningPoint[]>();
    Dictionary<int, HashSet<uint>> _used = new Dictionary<int, HashSet<uint>>();

    public void SetSpawningPoints(int world, SpawningPoint[] points) {
        // Dictionary.Add throws if the world is already registered, so each world can be set only
        // once.
        _points.Add(world, points);
        _used.Add(world, new HashSet<uint>());
    }

    SpawningPoint GetPoint(uint index, int world) {
        // Returns null when the world is unknown or the index is past the end of its array.
        if (_points.ContainsKey(world) && _points[world].Length > index)
            return _points[world][index];
        
        return null;
    }

    public SpawningPoint GetSpawningPoint(int world, bool megabot) {
        uint index = FindFreeIndex(world, megabot);
        
        MarkUsed(index, world);
        return GetPoint(index, world);
    }

    uint FindFreeIndex(int world, bool megabot) {
        SpawningPoint[] points = _points[world];

        // The first pass wants an unused point of the requested kind inside the fusion shield; the
        // second pass below drops the kind match, so a megabot may get a normal point rather than
        // none.
        if (_points.ContainsKey(world))
        {
            for (uint i = 0; i < points.Length; i++)
            {
                if (!IsUsed(i, world) // Not already used
                    && points[i].megabotSpawnPoint == megabot // Is the same sort of spawn
                    && !points[i].isOutsideFusionShield)
                {
                    return i;
                }
            }
        }

        // No valid for the current point, find any valid point
        if (_points.ContainsKey(world))
        {
            for (uint i = 0; i < points.Length; i++)
            {
                if (!IsUsed(i, world) // Not already used
                    && !points[i].isOutsideFusionShield)
                {
                    return i;
                }
            }
        }

        // All the spawns already used
        return 0;
    }

    /// <summary>
    /// Do not allow others to spawn in the same place again.
    /// </summary>
    void MarkUsed(uint index, int world) {
        _used[world].Add(index);
    }

    void Release(uint index, int world) {
        _used[world].Remove(index);
    }

    void ClearUsed() {
        _used.Clear();
    }

    bool IsUsed(uint index, int world) {
        return _used.ContainsKey(world) && _used[world].Contains(index);
    }
}
