/*
 * The cube grid of each target by type and id: weapons, damage and effects find the cubes of
 * the machine, base or tower they hit here.
 */
using System.Collections.Generic;

internal sealed class CameraProbe
{
    readonly Dictionary<TargetType, Dictionary<int, ChunkStorage>> _grids = new Dictionary<TargetType, Dictionary<int, ChunkStorage>>();

    Dictionary<int, ChunkStorage> Of(TargetType type)
    {
        Dictionary<int, ChunkStorage> grids;
        if (!_grids.TryGetValue(type, out grids))
        {
            grids = new Dictionary<int, ChunkStorage>();
            _grids.Add(type, grids);
        }
        return grids;
    }

    public void Register(TargetType type, int id, ChunkStorage grid)
    {
        Of(type)[id] = grid;
    }

    public void AddGrid(TargetType type, int id, ChunkStorage grid)
    {
        Register(type, id, grid);
    }

    public void RemoveGrid(TargetType type, int id)
    {
        Of(type).Remove(id);
    }

    public ChunkStorage FindGrid(TargetType type, int id)
    {
        ChunkStorage grid;
        return Of(type).TryGetValue(id, out grid) ? grid : null;
    }

    public ChunkStorage GetStorage(TargetType type, int id)
    {
        return FindGrid(type, id);
    }

    public ChunkStorage GetChunkStorage(TargetType type, int id)
    {
        return FindGrid(type, id);
    }

    public bool HasGrid(TargetType type, int id)
    {
        return Of(type).ContainsKey(id);
    }
}
