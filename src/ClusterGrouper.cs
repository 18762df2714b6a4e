/*
 * Finds the cubes a hit cut off. The cubes just destroyed leave their machine's connection graph;
 * every living cube that is then no longer joined, through living cubes, to the machine's root
 * cube (the one at the top of the graph) is cut off too: it is marked detached and returned, to be
 * destroyed with the others. When the root itself is destroyed, every living cube is cut off.
 */
using System.Collections.Generic;
using Svelto.DataStructures;

internal sealed class ClusterGrouper
{
    readonly FasterList<CubeData> disconnected = new FasterList<CubeData>();
    readonly HashSet<CubeConnection> machine = new HashSet<CubeConnection>();
    readonly HashSet<CubeConnection> joined = new HashSet<CubeConnection>();
    readonly Queue<CubeConnection> pending = new Queue<CubeConnection>();

    public FasterList<CubeData> FindDisconnected(FasterList<CubeData> destroyed)
    {
        disconnected.Clear();
        if (destroyed.Count == 0)
        {
            return disconnected;
        }
        for (int i = 0; i < destroyed.Count; i++)
        {
            destroyed[i].GetConnection().isDetached = true;
        }

        CubeConnection root = null;
        Walk(destroyed[0].GetConnection(), machine, false);
        foreach (CubeConnection node in machine)
        {
            if (node.GetDepth() == 0)
            {
                root = node;
            }
        }
        if (root != null && !root.isDetached)
        {
            Walk(root, joined, true);
        }
        foreach (CubeConnection node in machine)
        {
            if (!node.isDetached && !joined.Contains(node))
            {
                node.isDetached = true;
                disconnected.Add(node.GetCube());
            }
        }
        machine.Clear();
        joined.Clear();
        return disconnected;
    }

    void Walk(CubeConnection start, HashSet<CubeConnection> reached, bool livingOnly)
    {
        reached.Add(start);
        pending.Enqueue(start);
        while (pending.Count > 0)
        {
            FasterList<CubeConnection> neighbours = pending.Dequeue().GetNeighbours();
            for (int i = 0; i < neighbours.Count; i++)
            {
                CubeConnection neighbour = neighbours[i];
                if ((!livingOnly || !neighbour.isDetached) && reached.Add(neighbour))
                {
                    pending.Enqueue(neighbour);
                }
            }
        }
    }
}
