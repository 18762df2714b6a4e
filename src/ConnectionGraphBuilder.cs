/*
 * Collects undirected edges between integer ids, creating one xu per new id and widening a shared
 * bounding volume as it goes. Build then drains the edges into bny groups and returns a
 * ColliderPoolManager. All AddEdge calls must come before Build, since Build nulls the duplicate
 * map and empties edgeTree.
 */
using System;
using System.Collections.Generic;

internal sealed class ConnectionGraphBuilder
{
    private LeftLeaningKeyedRedBlackTree<buj> edgeTree;
    private Dictionary<int, xu> nodes;
    private BoundsHolder bounds;
    private Dictionary<long, buj> edgesByKey;

    public ConnectionGraphBuilder()
    {
        edgeTree = new LeftLeaningKeyedRedBlackTree<buj>();
        nodes = new Dictionary<int, xu>();
        edgesByKey = new Dictionary<long, buj>();
        bounds = new BoundsHolder();
    }

    /// <summary>
    /// Puts the larger id in the high 32 bits, so (3,7) and (7,3) both give 7&lt;&lt;32|3 and an
    /// edge in either direction maps to one key.
    /// </summary>
    private long GetEdgeKey(int a, int b)
    {
        long high = (long)a;
        long low = (long)b;
        if (a < b)
        {
            high = (long)b;
            low = (long)a;
        }
        return high << 32 | low;
    }

    public void AddEdge(int a, BoundsState[] b, int c, BoundsState[] d)
    {
        long key = GetEdgeKey(a, c);
        // A repeated pair is ignored. An id seen before keeps its first BoundsState array, and
        // later arrays given for it are dropped.
        if (!edgesByKey.ContainsKey(key))
        {
            xu first;
            if (!nodes.TryGetValue(a, out first))
            {
                first = new xu(b);
                bounds.Volume.Encapsulate(first.GetBounds());
                nodes[a] = first;
            }
            xu second;
            if (!nodes.TryGetValue(c, out second))
            {
                second = new xu(d);
                bounds.Volume.Encapsulate(second.GetBounds());
                nodes[c] = second;
            }
            buj edge = new buj(first, second, bounds);
            edgesByKey[key] = edge;
            edgeTree.Add(edge);
            first.lci(edge);
            second.lci(edge);
        }
    }

    private void CollectRoots(List<bff> a)
    {
        edgesByKey = null;
        // Takes edges in key order. Each bny may add or remove pending edges through the two
        // callbacks, and only groups whose __nf40de74ae4b53b0a1ca10cf0() collection is empty are
        // kept.
        while (edgeTree.Count > 0)
        {
            buj edge = edgeTree.MinimumKey;
            edgeTree.Remove(edge);
            bny group = new bny(edge, new Action<buj>(OnEdgeAdded), new Action<buj>(OnEdgeRemoved));
            if (group.__nf40de74ae4b53b0a1ca10cf0().Count == 0)
            {
                a.Add(group);
            }
        }
    }

    public ColliderPoolManager Build()
    {
        List<bff> list = new List<bff>();
        CollectRoots(list);
        bff item;
        // A root is passed on only when exactly one group was kept; none or several give null.
        if (list.Count == 1)
        {
            item = list[0];
        }
        else
        {
            item = null;
        }
        return new ColliderPoolManager(item, nodes);
    }

    private void OnEdgeAdded(buj a)
    {
        edgeTree.Add(a);
    }

    private void OnEdgeRemoved(buj a)
    {
        // Throws when a callback removes an edge no longer in the tree, so each edge leaves it
        // only once.
        if (!edgeTree.Remove(a))
        {
            throw new Exception(StringResolver.ResolveString(85245276));
        }
    }
}
