/*
 * ItemPageResponse holds a list of community items, null until assigned. ClusterMapService stores
 * cluster keys in two levels, by target type and then by id.
 */
using System.Collections.Generic;

internal sealed class ItemPageResponse
{
    public ItemPageResponse()
    {
    }

    public List<CommunityItemModel> entries;
}

internal sealed class ClusterMapService
{
    public void Register(TargetType targetType, int id, CubeHierarchyBinder.ClusterKey key)
    {
        // Inner dictionaries are created lazily, one per target type.
        if (!clusters.ContainsKey(targetType))
        {
            clusters[targetType] = new Dictionary<int, CubeHierarchyBinder.ClusterKey>();
        }

        // Registering an existing id again replaces its key.
        clusters[targetType][id] = key;
    }

    public CubeHierarchyBinder.ClusterKey Lookup(TargetType targetType, int id)
    {
        // Throws KeyNotFoundException if the target type or the id was never registered.
        return clusters[targetType][id];
    }

    private Dictionary<TargetType, Dictionary<int, CubeHierarchyBinder.ClusterKey>> clusters = new Dictionary<TargetType, Dictionary<int, CubeHierarchyBinder.ClusterKey>>();
}
