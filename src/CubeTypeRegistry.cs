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

    public IServiceRequest RequestActiveCubes()
    {
        IServiceRequest request =
            RequestFactory
                .Create<CubeMaterialRequest>()
                .SetAnswer(new ServiceAnswer<Dictionary<CubeTypeID, CubeInstance2>>(OnLoadPeDataSucceeded, OnLoadPeDataFailed));
        return request;
    }

    public CubeInstance2 GetActiveCube(CubeTypeID cubeTypeId)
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

    public List<CubeInstance2> GetActiveCubes()
    {
        return new List<CubeInstance2>(_currentRobotList.Values);
    }

    public List<CubeInstance2> GetCubesInCategory(CubeCategory category)
    {
        List<CubeInstance2> resulFilter = new List<CubeInstance2>();
        foreach (KeyValuePair<CubeTypeID, CubeInstance2> item in _currentRobotList)
        {
            CubeTypeData itemConfig = CubeCatalog.CubeTypeDataOf(item.Key);

            if (itemConfig.cubeData.category == category)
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
                if (!UnlockService.IsRandomUnlocked(item.cubeType.ID))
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
