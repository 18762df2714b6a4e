/*
 * The tech tree data the mothership reads: the request that loads it, its nodes (all of them, by
 * cube type, by hex coordinate) and the nodes the tree starts from.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal abstract class CubeInventoryService
{
    public abstract IServiceRequest CreateLoadDataServiceRequest();

    public abstract List<CubeInstance2> GetAllCubes();

    public abstract CubeInstance2 GetTechTreeDataForCubeType(CubeTypeID cubeTypeId);

    public abstract CubeInstance2 GetTechTreeDataForCoordinate(Int3 coordinate);

    public abstract IEnumerable<CubeInstance2> GetPotentialStartingData();
}
