using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;

sealed class CubeTypeRegistry : CubeInventoryService
{
    Dictionary <CubeTypeID, CubeInstance2> _currentRobotList;
    Dictionary <CubeTypeID, CubeInstance2> _preCurrentList;
    [Inject] public IServiceRequestFactory RequestFactory { private get; set; }
    [Inject] public ICubeCatalog CubeCatalog { private get; set; }
    [Inject] public ItemNameLookup UnlockService { private get; set; }
    [Inject] public IPlayerLevel PlayerLevel { private get; set; }

    public CubeTypeRegistry()
    {
        _currentRobotList = new Dictionary<CubeTypeID, CubeInstance2>();
        _preCurrentList = new Dictionary<CubeTypeID, CubeInstance2>();
    }

    public override IServiceRequest CreateLoadDataServiceRequest()
    {
        IServiceRequest request =
            RequestFactory
                .Create<CubeMaterialRequest>()
                .SetAnswer(new ServiceAnswer<Dictionary<CubeTypeID, CubeInstance2>>(OnLoadPeDataSucceeded, OnLoadPeDataFailed));
        return request;
    }

    public override CubeInstance2 GetTechTreeDataForCubeType(CubeTypeID cubeTypeId)
    {
        if (_currentRobotList.ContainsKey(cubeTypeId))
        {
            return _currentRobotList [cubeTypeId];
        }

        return null;
    }

    public CubeInstance2 GetRetiredCube(CubeTypeID cubeTypeId)
    {
        if (_preCurrentList.ContainsKey(cubeTypeId))
        {
            return _preCurrentList[cubeTypeId];
        }
        return null;
    }

    public override List<CubeInstance2> GetAllCubes()
    {
        return new List<CubeInstance2>(_currentRobotList.Values);
    }

    public override CubeInstance2 GetTechTreeDataForCoordinate(Int3 coordinate)
    {
        foreach (CubeInstance2 item in _currentRobotList.Values)
        {
            if (item.hexCoordinate.Equals(coordinate))
            {
                return item;
            }
        }
        return null;
    }

    // The tree starts from the nodes that no other node has to unlock first.
    public override IEnumerable<CubeInstance2> GetPotentialStartingData()
    {
        List<CubeInstance2> startingNodes = new List<CubeInstance2>();
        foreach (CubeInstance2 item in _currentRobotList.Values)
        {
            if (item.linkedItems.Count == 0)
            {
                startingNodes.Add(item);
            }
        }
        return startingNodes;
    }

    public List<CubeInstance2> GetCubesInCategory(CubeCategory category)
    {
        List<CubeInstance2> resulFilter = new List<CubeInstance2>();
        foreach (KeyValuePair<CubeTypeID, CubeInstance2> item in _currentRobotList)
        {
            CubeTypeData itemConfig = CubeCatalog.CubeTypeDataOf(item.Key);

            if (itemConfig != null && itemConfig.cubeData.category == category)
            {
                resulFilter.Add(_currentRobotList[item.Key]);
            }   
        }

        return resulFilter;
    }

    void OnLoadPeDataSucceeded(Dictionary <CubeTypeID, CubeInstance2> robotsDic)
    {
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
        _preCurrentList = new Dictionary<CubeTypeID, CubeInstance2>();
        CubeTypeData xmlData = null;
        List<CubeTypeID> toRemove = new List<CubeTypeID>();

        foreach (CubeInstance2 item in _currentRobotList.Values)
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

        foreach (CubeTypeID item in toRemove)
        {
            _preCurrentList.Add(item, _currentRobotList[item]);
            _currentRobotList.Remove(item);
        }
    }
}
