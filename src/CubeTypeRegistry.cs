/*
 * Holds the cube tech tree loaded from the server and answers lookups on it.
 * CreateLoadDataServiceRequest builds the load request. On success, the received dictionary is
 * kept once the cube catalog is ready. FormatList then moves every entry that is inactive in the
 * catalog, or absent from both the catalog and the unlock service, into a separate retired list.
 * Until that load completes, both lists are empty, so lookups return null or an empty list.
 */
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;

sealed class CubeTypeRegistry : CubeInventoryService
{
    /// <summary>
    /// Current tech tree entries by cube type; after FormatList it holds only entries that are
    /// active in the catalog, or that are missing from the catalog but known to the unlock service.
    /// </summary>
    Dictionary <CubeTypeID, TechTreeItem> _currentRobotList;
    /// <summary>
    /// Entries moved out by the last FormatList, served by GetRetiredCube.
    /// </summary>
    Dictionary <CubeTypeID, TechTreeItem> _preCurrentList;
    [Inject] public IServiceRequestFactory RequestFactory { private get; set; }
    [Inject] public ICubeCatalog CubeCatalog { private get; set; }
    [Inject] public ItemNameLookup UnlockService { private get; set; }
    [Inject] public IPlayerLevel PlayerLevel { private get; set; }

    public CubeTypeRegistry()
    {
        _currentRobotList = new Dictionary<CubeTypeID, TechTreeItem>();
        _preCurrentList = new Dictionary<CubeTypeID, TechTreeItem>();
    }

    public override IServiceRequest CreateLoadDataServiceRequest()
    {
        IServiceRequest request =
            RequestFactory
                .Create<CubeMaterialRequest>()
                .SetAnswer(new ServiceAnswer<Dictionary<CubeTypeID, TechTreeItem>>(OnLoadPeDataSucceeded, OnLoadPeDataFailed));
        return request;
    }

    public override TechTreeItem GetTechTreeDataForCubeType(CubeTypeID cubeTypeId)
    {
        if (_currentRobotList.ContainsKey(cubeTypeId))
        {
            return _currentRobotList [cubeTypeId];
        }

        return null;
    }

    public TechTreeItem GetRetiredCube(CubeTypeID cubeTypeId)
    {
        if (_preCurrentList.ContainsKey(cubeTypeId))
        {
            return _preCurrentList[cubeTypeId];
        }
        return null;
    }

    public override List<TechTreeItem> GetAllCubes()
    {
        return new List<TechTreeItem>(_currentRobotList.Values);
    }

    public override TechTreeItem GetTechTreeDataForCoordinate(Int3 coordinate)
    {
        // Linear scan: the first entry whose hex coordinate equals the argument wins, and null
        // means no match.
        foreach (TechTreeItem item in _currentRobotList.Values)
        {
            if (item.hexCoordinate.Equals(coordinate))
            {
                return item;
            }
        }
        return null;
    }

    // The tree starts from the nodes that no other node has to unlock first.
    public override IEnumerable<TechTreeItem> GetPotentialStartingData()
    {
        List<TechTreeItem> startingNodes = new List<TechTreeItem>();
        foreach (TechTreeItem item in _currentRobotList.Values)
        {
            if (item.linkedItems.Count == 0)
            {
                startingNodes.Add(item);
            }
        }
        return startingNodes;
    }

    public List<TechTreeItem> GetCubesInCategory(CubeCategory category)
    {
        List<TechTreeItem> resulFilter = new List<TechTreeItem>();
        foreach (KeyValuePair<CubeTypeID, TechTreeItem> item in _currentRobotList)
        {
            // Types with no catalog data are skipped rather than matched.
            CubeTypeData itemConfig = CubeCatalog.CubeTypeDataOf(item.Key);

            if (itemConfig != null && itemConfig.cubeData.category == category)
            {
                resulFilter.Add(_currentRobotList[item.Key]);
            }   
        }

        return resulFilter;
    }

    void OnLoadPeDataSucceeded(Dictionary <CubeTypeID, TechTreeItem> robotsDic)
    {
        // The swap and filtering wait for the catalog because FormatList reads each type's catalog
        // data; the received dictionary itself becomes the stored list and is then modified.
        CubeCatalog.RunWhenCubeCatalogReady(() =>
        {
            _currentRobotList = robotsDic;
            FormatList();
        });
    }

    void OnLoadPeDataFailed(ServiceBehaviour arg)
    {
        ErrorWindow.ShowStandardErrorWindow(arg);
    }

    void FormatList()
    {
        _preCurrentList = new Dictionary<CubeTypeID, TechTreeItem>();
        CubeTypeData xmlData = null;
        // Removals are collected first because changing a Dictionary while enumerating it throws
        // InvalidOperationException.
        List<CubeTypeID> toRemove = new List<CubeTypeID>();

        foreach (TechTreeItem item in _currentRobotList.Values)
        {
            xmlData = CubeCatalog.CubeTypeDataOf(item.cubeType);
            if (xmlData != null)
            {
                if (!xmlData.active)
                {
                    toRemove.Add(item.cubeType);
                }  
            }
            else
            {
                if (!UnlockService.ContainsItem(item.cubeType.ID))
                {
                    toRemove.Add(item.cubeType);
                }
            }
        }

        // Example: with A active, B inactive and C missing from the catalog but known to the
        // unlock service, A and C stay current and B moves to the retired list.
        foreach (CubeTypeID item in toRemove)
        {
            _preCurrentList.Add(item, _currentRobotList[item]);
            _currentRobotList.Remove(item);
        }
    }
}
