/*
 * Watches the robot's CPU: the capacity and the use the CPU budget reports, and the order in which
 * the cubes were placed. HasExcessCpu tells whether the robot uses more CPU than it has; PickExcessCubes picks the cubes
 * to take off to get back within it, the last placed first (pilot seats stay); ClearExcessCubes forgets that
 * pick once the cubes are gone.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class ExcessCpuMonitor : IInjectable
{
    bool capacityKnown;
    uint capacity;
    uint used;
    readonly List<CubeData> placementOrder = new List<CubeData>();
    readonly List<CubeData> excessCubes = new List<CubeData>();

    [Inject]
    internal CubeSpawnRules CpuBudget { private get; set; }

    [Inject]
    internal ChunkStorage Cubes { private get; set; }

    [Inject]
    internal CubePowerTable CubeRules { private get; set; }

    public void OnDependenciesInjected()
    {
        CpuBudget.RegisterPowerListener(OnCapacityChanged);
        CpuBudget.RegisterTotalListener(OnUsageChanged);
        placementOrder.AddRange(Cubes.GetAllCubes());
        Cubes.AddCubeAddedListener(OnCubeAdded);
        Cubes.AddCubeRemovedListener(OnCubeRemoved);
    }

    void OnCapacityChanged(uint newCapacity, float multiplier)
    {
        capacity = newCapacity;
        capacityKnown = true;
    }

    void OnUsageChanged(uint newUsed)
    {
        used = newUsed;
    }

    void OnCubeAdded(Byte3 cell, Cube cube)
    {
        placementOrder.Remove(cube.GetData());
        placementOrder.Add(cube.GetData());
    }

    void OnCubeRemoved(Byte3 cell, Cube cube)
    {
        placementOrder.Remove(cube.GetData());
    }

    public bool HasExcessCpu()
    {
        return capacityKnown && used > capacity;
    }

    public IList<CubeData> PickExcessCubes()
    {
        excessCubes.Clear();
        uint left = used;
        for (int i = placementOrder.Count - 1; i >= 0 && capacityKnown && left > capacity; i--)
        {
            CubeTypeID type = placementOrder[i].GetPersistentData().cubeType;
            if (!CubeRules.IsPilotSeat(type))
            {
                excessCubes.Add(placementOrder[i]);
                left -= System.Math.Min(left, CubeRules.GetCost(type));
            }
        }
        return new List<CubeData>(excessCubes);
    }

    public void ClearExcessCubes()
    {
        excessCubes.Clear();
    }
}
