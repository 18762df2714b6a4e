/*
 * A cube's node in its robot's connection graph: the cube it belongs to, the neighbouring nodes it
 * is joined to (with the connection point used, when there is one), the parent on its path to the
 * robot's root and that path's depth, and the flags the graph walks and the editor set on it.
 */
using System.Collections.Generic;
using Svelto.DataStructures;

internal sealed class CubeConnection
{
    CubeData owner;
    CubeConnection parent;
    readonly FasterList<CubeConnection> neighbours = new FasterList<CubeConnection>();
    readonly Dictionary<CubeConnection, ConnectionPoint> points = new Dictionary<CubeConnection, ConnectionPoint>();

    public bool isVisited;
    public bool isDetached;
    public bool isBumpedCube;

    public void InitializeCubeLogic(CubeData cube)
    {
        owner = cube;
    }

    public bool IsDetached
    {
        get { return isDetached; }
    }

    public CubeData OtherCube()
    {
        return owner;
    }

    public CubeData GetConnectedCubeData()
    {
        return owner;
    }

    public CubeData GetCube()
    {
        return owner;
    }

    public FasterList<CubeConnection> GetNeighbours()
    {
        return neighbours;
    }

    public FasterList<CubeConnection> GetAllConnections()
    {
        return neighbours;
    }

    public FasterList<CubeConnection> GetDirectConnections()
    {
        return neighbours;
    }

    public List<ConnectionPoint> GetConnectionPoints()
    {
        return owner.GetPersistentData().connectionPoints;
    }

    public void Connect(CubeConnection other, ConnectionPoint point)
    {
        Connect(other);
        points[other] = point;
    }

    public void Connect(CubeConnection other)
    {
        if (!neighbours.Contains(other))
        {
            neighbours.Add(other);
        }
    }

    public ConnectionPoint GetConnectionPointTo(CubeConnection other)
    {
        ConnectionPoint point;
        points.TryGetValue(other, out point);
        return point;
    }

    public void SetParent(CubeConnection node)
    {
        parent = node;
    }

    public int GetDepth()
    {
        return parent == null ? 0 : parent.GetDepth() + 1;
    }
}
