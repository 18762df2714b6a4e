/*
 * Walks the graph of connected cubes depth-first from a start node and returns each reachable cube
 * once. All calls share the static lists and stack, so the returned list is the same object every
 * time and is emptied by the next call.
 */
using System.Collections.Generic;
using Svelto.DataStructures;

internal sealed class CubeGraphWalker {
    public CubeConnection root;

    public ColliderPoolManager model;

    private static FasterList<CubeData> collected = new FasterList<CubeData>();

    private static FasterList<CubeConnection> visited = new FasterList<CubeConnection>();

    private static Stack<CubeConnection> pending = new Stack<CubeConnection>();

    public static void ConnectNodes(CubeConnection from, CubeConnection to, ConnectionPoint point) {
        from.Connect(to, point);
    }

    public static void LinkNodes(CubeConnection first, CubeConnection second) {
        first.Connect(second);
        second.Connect(first);
    }

    public FasterList<CubeData> CollectItems() {
        return CollectItems(this.root);
    }

    public static FasterList<CubeData> CollectItems(CubeConnection start) {
        collected.Clear();
        start.isVisited = true;
        pending.Push(start);
        visited.Add(start);
        while (pending.Count > 0) {
            CubeConnection node = pending.Pop();
            collected.Add(node.GetCube());
            FasterList<CubeConnection> neighbours = node.GetNeighbours();
            // Neighbours are pushed in reverse so the first one in the list is popped first.
            // Marking a node on push keeps a node reachable by several paths from being collected
            // twice.
            for (int i = neighbours.Count - 1; i >= 0; i--) {
                CubeConnection neighbour = neighbours[i];
                if (neighbour.isVisited == false) {
                    neighbour.isVisited = true;
                    pending.Push(neighbour);
                    visited.Add(neighbour);
                }
            }
        }
        // Clears the flag on every node marked in this walk, so the next walk starts with all
        // nodes unvisited.
        for (int i = visited.Count - 1; i >= 0; i--) {
            CubeConnection node = visited[i];
            node.isVisited = false;
        }
        visited.Clear();
        return collected;
    }
}
