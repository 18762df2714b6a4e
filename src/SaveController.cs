/*
 * Decides when the robot model is saved to the server and handles the answer. Cube creation,
 * destruction and moves each add one to a change counter. A positive counter triggers a manual
 * save when the screen changes to one of five listed screens, and a silent save on a world switch
 * in the mothership. StartSave waits for any save in flight, then either saves or calls back at
 * once. _isSaving is set before each request and cleared on every answer and failure path.
 */
using System;
using System.Collections;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class SaveController : ComponentBase2, IWaitForFrameworkDestruction
{
    ///Did a service just start, that must finish?
    private bool _isSaving;

    //How many block creations and destroys have occurred? 
    //Zero means nothing has happened, so no save is needed. 
    private int _blockCreationCount;

    /// <summary>
    /// Receives the garage slot from a successful manual save. It starts as a no-op so it can be
    /// invoked without a null check.
    /// </summary>
    private Action<uint> OnServiceAnswer = _ => { };

    /// <summary>
    /// Callbacks queued by SaveWhenIdle run only on a successful manual save. OnSaveAnswer resets
    /// this to a no-op after every answer, so callbacks queued behind an error result are dropped.
    /// </summary>
    private Action AllSavesComplete = delegate { };

    private CubeCollection _cubeProvider;
    private IServiceRequestFactory _serviceFactory;
    private ChunkStorage _saveDataSource;
    private IDispatchWorldSwitching _dispatchWorldSwitching;
    private GarageController _robotState;
    private GuiScreenController _guiState;
    private GridPieceMover _positionTracker;

    public void AddSavedHandler(Action<uint> handler)
    {
        OnServiceAnswer += handler;
    }

    public void RemoveSavedHandler(Action<uint> handler)
    {
        OnServiceAnswer -= handler;
    }

    [Inject]
    public CubeCollection CubeProvider
    {
        private get { return _cubeProvider; }
        set { _cubeProvider = value; }
    }

    [Inject]
    public IServiceRequestFactory ServiceRequestFactory
    {
        private get { return _serviceFactory; }
        set { _serviceFactory = value; }
    }

    [Inject]
    public ChunkStorage SaveDataSource
    {
        private get { return _saveDataSource; }
        set { _saveDataSource = value; }
    }

    [Inject]
    public IDispatchWorldSwitching WorldSwitching
    {
        private get { return _dispatchWorldSwitching; }
        set { _dispatchWorldSwitching = value; }
    }

    [Inject]
    public GarageController RobotState
    {
        private get { return _robotState; }
        set { _robotState = value; }
    }

    [Inject]
    public GuiScreenController GuiState
    {
        private get { return _guiState; }
        set { _guiState = value; }
    }

    [Inject]
    public GridPieceMover PositionTracker
    {
        private get { return _positionTracker; }
        set { _positionTracker = value; }
    }

    public void OnDependenciesInjected()
    {
        // Listeners are attached only to the optional sources that were injected, and
        // OnFrameworkDestroyed detaches them under the same null checks.
        if (CubeProvider != null)
        {
            CubeProvider.AddCubeCreatedListener(RobotChanged);
            CubeProvider.AddCubeDestroyedListener(RobotChanged);
        }

        WorldSwitching.OnWorldIsSwitching.Add(OnWorldIsSwitching());
        if (GuiState != null)
        {
            GuiState.AddScreenChangedListener(OnScreenChanged);
        }
        if (PositionTracker != null)
        {
            PositionTracker.AddMovedListener(RobotMoved);
        }
    }

    public void OnFrameworkDestroyed()
    {
        if (GuiState != null)
        {
            GuiState.RemoveScreenChangedListener(OnScreenChanged);
        }
        if (CubeProvider != null)
        {
            CubeProvider.RemoveCubeCreatedListener(RobotChanged);
            CubeProvider.RemoveCubeDestroyedListener(RobotChanged);
        }
        if (PositionTracker != null)
        {
            PositionTracker.RemoveMovedListener(RobotMoved);
        }
    }

    private void OnScreenChanged()
    {
        // Nothing is saved on a screen change unless at least one cube was created, destroyed or
        // moved since the counter was last reset.
        if (_blockCreationCount > 0)
        {
            GuiScreens screen = GuiState.GetCurrentScreen();
            if (screen == GuiScreens.Garage || screen == GuiScreens.RobotShop || screen == GuiScreens.PauseMenu || screen == GuiScreens.EnterPlanetDialogue || screen == GuiScreens.CubeDepot)
            {
                SaveRobot(false);
            }
        }
    }

    private void RobotMoved(Int3 position)
    {
        _blockCreationCount++;
    }

    public void StartSave(Action onSaved)
    {
        TaskRunner.Instance.Run(SaveWhenIdle(onSaved), true);
    }

    public void ResetAndSave(Action onSaved)
    {
        // Bumping the counter first makes SaveWhenIdle choose a save, unless a save already in
        // flight succeeds and zeroes the counter before the wait ends.
        RobotChanged(null);
        StartSave(onSaved);
    }

    /// <summary>
    /// Polls once per frame while a save is pending. With counter 0 and a known robot class,
    /// onSaved runs immediately. With counter 3, or an unknown class, onSaved is queued and fires
    /// only if the save returns Success.
    /// </summary>
    private IEnumerator SaveWhenIdle(Action onSaved)
    {
        while (_isSaving)
        {
            yield return null;
        }

        if (_blockCreationCount > 0 || RobotState.GetCurrentCubeSlotRobotClass() == RobotClass.unknown)
        {
            AllSavesComplete += onSaved;
            SaveRobot(false);
        }
        else
        {
            onSaved();
        }
    }

    private ITask SaveRobot(bool silent)
    {
        _isSaving = true;
        ISaveMachineRequest requestCall = ServiceRequestFactory.Create<ISaveMachineRequest, MachineModelHolder>(new MachineModelHolder(SaveDataSource.ToMachineModel()));
        // Manual saves get result handling and error windows. Silent saves only clear the flag and
        // counter, and a silent failure just clears the flag.
        if (!silent)
        {
            requestCall.SetAnswer(new ServiceAnswer<SaveMachineAnswer>(OnSaveAnswer, OnSaveFailed));
        }
        else
        {
            requestCall.SetAnswer(new ServiceAnswer<SaveMachineAnswer>(OnAutoSaveAnswer, failure => { _isSaving = false; }));
        }
        requestCall.Execute();
        return requestCall as ITask;
    }

    private void OnSaveAnswer(SaveMachineAnswer answer)
    {
        Utility.Console.Log(StringResolver.ResolveString(85320282));
        int result = answer.resultCode;
        uint eventId = answer.garageSlot;
        // The flag is cleared before the result switch, so a waiting SaveWhenIdle can proceed
        // whatever the result code.
        _isSaving = false;
        switch ((SaveMachineResult)result)
        {
            case SaveMachineResult.Success:
                OnServiceAnswer(eventId);
                AllSavesComplete();
                // Only Success resets the counter. Any error result leaves it positive, so a later
                // trigger saves again.
                _blockCreationCount = 0;
                break;
            case SaveMachineResult.NotEnoughCubes:
                ShowSaveError(ServerOperationCode.SAVE_ERROR_INSUFFICIENT_CUBES);
                break;
            case SaveMachineResult.NotEnoughCpu:
                ShowSaveError(ServerOperationCode.SAVE_ERROR_INSUFFICIENT_CPU);
                break;
            case SaveMachineResult.TooManyWeaponTypes:
                ShowSaveError(ServerOperationCode.SAVE_ERROR_TOO_MANY_WEAPON_TYPES);
                break;
            case SaveMachineResult.InvalidCubePosition:
                ShowSaveError(ServerOperationCode.SAVE_ERROR_INVALID_CUBE_POSITION);
                break;
            case SaveMachineResult.MultiplePilotSeats:
                ShowSaveError(ServerOperationCode.SAVE_ERROR_MULTIPLE_PILOT_SEAT);
                break;
            default:
                ShowSaveError(ServerOperationCode.SAVE_ERROR_GENERIC);
                break;
        }
        AllSavesComplete = () => { };
    }

    private static void ShowSaveError(ServerOperationCode error)
    {
        var localization = LocalizedStringTable<LocalizationTable>.GetInstance();
        ErrorWindow.ShowErrorWindow(new GenericErrorData(localization.GetTitle(error), localization.GetBody(error), localization.Localize(StringResolver.ResolveString(85325092)), () => { }), true);
    }

    private void RobotChanged(CubeData cube)
    {
        _blockCreationCount++;
    }

    private IEnumerator OnWorldIsSwitching()
    {
        // Outside the mothership, or with no changes, the handler yields a single null and
        // finishes.
        if (AppFlags.IsMothership && _blockCreationCount > 0)
        {
            yield return new AsyncTask(SaveRobot(true));
        }
        else
        {
            yield return null;
        }
    }

    private void OnSaveFailed(ServiceBehaviour failedService)
    {
        _isSaving = false;
        Action cancel = failedService.Alternative;
        if (cancel != null)
        {
            // When the failure offers an alternative action, it is wrapped so that choosing it
            // first drops the queued completion callbacks and then runs the original action.
            // Otherwise those callbacks stay queued for the next successful save.
            failedService.SetAlternativeBehaviourAsCancel(() => { AllSavesComplete = () => { }; cancel(); }, failedService.alternativeText);
        }
        ErrorWindow.ShowStandardErrorWindow(failedService);
    }

    private void OnAutoSaveAnswer(SaveMachineAnswer answer)
    {
        _isSaving = false;
        _blockCreationCount = 0;
    }
}
