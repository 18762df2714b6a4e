/*
 * The tech tree data the mothership reads: the request that loads it, its nodes (all of them, by
 * cube type, by hex coordinate) and the nodes the tree starts from.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal abstract class CubeInventoryService
{
    public abstract IServiceRequest CreateLoadDataServiceRequest();

    public abstract List<TechTreeItem> GetAllCubes();

    public abstract TechTreeItem GetTechTreeDataForCubeType(CubeTypeID cubeTypeId);

    public abstract TechTreeItem GetTechTreeDataForCoordinate(Int3 coordinate);

    public abstract IEnumerable<TechTreeItem> GetPotentialStartingData();
}
