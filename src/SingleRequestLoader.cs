/*
 * Loads the player's robot selection once per process and reports when it is available. The
 * selection is held in a static field, so only the first instance issues the request. Later
 * instances count as loaded at once.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

sealed class SingleRequestLoader : ComponentBase2
{
    private static SelectionPayload CurrentRobotSelection;
    bool   isInitialised;

    IServiceRequestFactory iSrf;
    [Inject] public IServiceRequestFactory ServiceRequestFactory { private get { return iSrf;  } set { iSrf = value; } }

    public bool IsLoaded()
    {
        return isInitialised;
    }
    
    public void OnDependenciesInjected()
    {
        // A null selection means nothing has loaded yet. After a successful load, later instances
        // skip the request.
        if (CurrentRobotSelection == null)
            LoadSelection();
        else
            isInitialised = true;
    }
    
    void LoadSelection()
    {
        // The answer callback sets both the shared selection and this instance's flag. IsLoaded
        // therefore stays false until the server replies.
        var loadSelectedRobot = ServiceRequestFactory.Create<ILoadRobotSelectionRequest>().SetAnswer(new ServiceAnswer<SelectionPayload>((robot) =>
        {
            CurrentRobotSelection = robot;
            isInitialised = true;
        } ));

        loadSelectedRobot.Execute();
    }

    //Currently not in use
    void SaveSelection()
    {
        var saveRobotSelection = ServiceRequestFactory.Create<IInjectablePayload, SelectionPayload>(CurrentRobotSelection);
        
        saveRobotSelection.Execute();
    }
}
