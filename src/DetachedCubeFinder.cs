/*
 * Finds the cubes of the robot being built that are not joined, face to face through other cubes,
 * to its pilot seat. Each cube's isJoined tells whether it is joined; GetDetachedCubes and CopyDetachedCubes give the cubes that
 * are not. Without a pilot seat no cube is joined, and none counts as detached (the missing seat
 * is a fault of its own). The search runs again whenever a cube comes or goes, and on Initialise
 * and Refresh.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class DetachedCubeFinder
{
    readonly List<CubeData> detached = new List<CubeData>();

    [Inject]
    internal ChunkStorage Cubes { private get; set; }

    [Inject]
    internal CubePowerTable CubeRules { private get; set; }

    public void Initialise()
    {
        Refresh();
    }

    public void OnCubeAdded(CubeData cube)
    {
        Refresh();
    }

    public void OnCubeRemoved(CubeData cube)
    {
        Refresh();
    }

    public void Refresh()
    {
        detached.Clear();
        CubeData seat = null;
        foreach (CubeData cube in Cubes.GetAllCubes())
        {
            cube.isJoined = false;
            if (seat == null && CubeRules.IsPilotSeat(cube.GetPersistentData().cubeType))
            {
                seat = cube;
            }
        }
        if (seat == null)
        {
            return;
        }
        Queue<CubeData> pending = new Queue<CubeData>();
        seat.isJoined = true;
        pending.Enqueue(seat);
        while (pending.Count > 0)
        {
            CubeData cube = pending.Dequeue();
            List<Byte3> cells = new List<Byte3>(cube.occupiedCells);
            cells.Add(cube.gridPosition);
            for (int i = 0; i < cells.Count; i++)
            {
                for (int face = 0; face <= (int)CubeFace.Left; face++)
                {
                    Cube neighbour = Cubes.GetCube(new Int3(cells[i]) + BoundsUtility.GetFaceOffset((CubeFace)face));
                    if (neighbour != null && !neighbour.GetData().isJoined)
                    {
                        neighbour.GetData().isJoined = true;
                        pending.Enqueue(neighbour.GetData());
                    }
                }
            }
        }
        foreach (CubeData cube in Cubes.GetAllCubes())
        {
            if (!cube.isJoined)
            {
                detached.Add(cube);
            }
        }
    }

    public IList<CubeData> GetDetachedCubes()
    {
        return detached;
    }

    public IList<CubeData> CopyDetachedCubes()
    {
        return new List<CubeData>(detached);
    }
}
