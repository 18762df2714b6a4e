/*
 * Listens on the data source from the injected map view for arrays of robot save data, and runs
 * ProcessData on each delivery. OnDependenciesInjected reads DataService at once, so it must run
 * after injection.
 */
using Svelto.IoC;

internal sealed partial class InventoryLoader : ComponentBase2
{
    IRobotDataSource _dataSource;
    IMapView _dataService;
    ICameraRig _viewService;

    [Inject]
    public IMapView DataService
    {
        private get { return _dataService; }
        set { _dataService = value; }
    }

    [Inject]
    public ICameraRig ViewService
    {
        private get { return _viewService; }
        set { _viewService = value; }
    }

    public void OnDependenciesInjected()
    {
        _dataSource = DataService.GetDataSource();
        RegisterListener();
    }

    void RegisterListener()
    {
        ((MessageBus)_dataSource).AddListener<IArrayListener, RobotSaveData[]>(OnRobotsReceived);
    }

    void OnRobotsReceived(RobotSaveData[] robots)
    {
        // The received array is not read here; each delivery only triggers ProcessData.
        ProcessData();
    }
}
