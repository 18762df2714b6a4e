/*
 * Keeps the cubes of each built machine, base or tower together as one cluster: cubes shot away
 * are marked destroyed, cubes brought back are bound in again, and a cluster whose cubes are all
 * destroyed is destroyed.
 */
using System;
using System.Collections.Generic;
using Svelto.DataStructures;

internal sealed class CubeHierarchyBinder
{
    internal sealed class ClusterKey
    {
        public readonly HashSet<CubeData> cubes = new HashSet<CubeData>();
        public readonly HashSet<CubeData> destroyed = new HashSet<CubeData>();
    }

    public void Bind(int id, TargetType targetType, FasterList<CubeData> cubes, ClusterMapService clusters, TargetIndexTable targets)
    {
        ClusterKey key = new ClusterKey();
        for (int i = 0; i < cubes.Count; i++)
        {
            key.cubes.Add(cubes[i]);
        }
        clusters.Register(targetType, id, key);
    }

    public void Bind(FasterList<CubeData> revived, ClusterKey key)
    {
        for (int i = 0; i < revived.Count; i++)
        {
            key.destroyed.Remove(revived[i]);
            key.cubes.Add(revived[i]);
        }
    }

    public void RegisterDestroyed(FasterList<CubeData> parts, ClusterKey key)
    {
        for (int i = 0; i < parts.Count; i++)
        {
            key.destroyed.Add(parts[i]);
        }
    }

    public bool IsClusterDestroyed(ClusterKey key)
    {
        return key.destroyed.Count >= key.cubes.Count;
    }

    public void DestroyCluster(FasterList<CubeData> parts, ClusterKey key)
    {
        RegisterDestroyed(parts, key);
        key.destroyed.UnionWith(key.cubes);
    }
}
