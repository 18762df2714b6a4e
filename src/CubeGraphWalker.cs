using System.Collections.Generic;
using Svelto.DataStructures;

internal sealed class CubeGraphWalker {
    public CubeConnection root;

    public ColliderPoolManager model;

    private static FasterList<CubeData> collected = new FasterList<CubeData>();

    private static FasterList<CubeConnection> visited = new FasterList<CubeConnection>();

    private static Stack<CubeConnection> pending = new Stack<CubeConnection>();

    public static void ConnectNodes(CubeConnection from, CubeConnection to, ConnectionPoint point) {
        from.odo(to, point);
    }

    public static void LinkNodes(CubeConnection first, CubeConnection second) {
        first.odq(second);
        second.odq(first);
    }

    public FasterList<CubeData> CollectItems() {
        return CollectItems(this.root);
    }

    public static FasterList<CubeData> CollectItems(CubeConnection start) {
        collected.Clear();
        start.ode = true;
        pending.Push(start);
        visited.Add(start);
        while (pending.Count > 0) {
            CubeConnection node = pending.Pop();
            collected.Add(node.odi());
            FasterList<CubeConnection> neighbours = node.odu();
            for (int i = neighbours.Count - 1; i >= 0; i--) {
                CubeConnection neighbour = neighbours[i];
                if (neighbour.ode == false) {
                    neighbour.ode = true;
                    pending.Push(neighbour);
                    visited.Add(neighbour);
                }
            }
        }
        for (int i = visited.Count - 1; i >= 0; i--) {
            CubeConnection node = visited[i];
            node.ode = false;
        }
        visited.Clear();
        return collected;
    }
}
