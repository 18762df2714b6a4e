/*
 * Saves the player's current robot for an offline session and then starts the simulation. Execute
 * only hands OwnRoboDataIsReady to the robot data object; when that runs, the SaveController is
 * asked to start a save whose callback writes the build and workshop state files and then fetches
 * two pilot-state revisions in parallel. Each fetch answer stores its result in its own field.
 * When both tasks end, the completion handler combines the two results with the robot's name,
 * slot, tier, rank and weapon category into a RobotSaveData, sends it as a one-entry dictionary
 * and launches the simulation for the saved tier.
 */
using System;
using System.Collections.Generic;
using Mothership;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal class RobotSaveCommand : Svelto.Command.ICommand
{
    /// <summary>
    /// Supplies CreateSimLauncher, which OnRobotSaved uses once the save has been sent.
    /// </summary>
    protected AppFlags Session;
    /// <summary>
    /// Read from the robot data during completion and then reused by OnRobotSaved to build the
    /// launcher.
    /// </summary>
    private uint m_robotTier;
    /// <summary>
    /// Set only by the successful answer of the file fetch; while it is still null, the completion
    /// handler stops without saving.
    /// </summary>
    private ExternalPilotStateRevision m_externalPilotState;
    /// <summary>
    /// Set only by the successful answer of the function fetch; the completion handler needs this
    /// result and the external one.
    /// </summary>
    private ExternalPilotStateRevision m_workshopPilotState;
    private RoboData m_robotData;
    private IServiceRequestFactory m_requestFactory;
    private SaveController m_readinessGate;
    private BattleStatsServices m_serviceFactory;
    private GunTypeValidator m_slotProvider;
    /// <summary>
    /// Static, so every instance shares it. It is cleared before each save, which leaves exactly
    /// one entry when the request is built.
    /// </summary>
    private static Dictionary<string, RobotSaveData> offlineRobotDictionary = new Dictionary<string, RobotSaveData>();
    public RobotSaveCommand(AppFlags session)
    {
        this.Session = session;
    }
    /// <summary>
    /// Injected dependencies have public setters and private getters, so outside code can supply
    /// them but only this command reads them.
    /// </summary>
    [Inject]
    public RoboData RobotDataAccess
    {
        private get
        {
            return this.m_robotData;
        }
        set
        {
            this.m_robotData = value;
        }
    }
    [Inject]
    public IServiceRequestFactory ServiceRequests
    {
        private get
        {
            return this.m_requestFactory;
        }
        set
        {
            this.m_requestFactory = value;
        }
    }
    [Inject]
    public SaveController ReadinessGate
    {
        private get
        {
            return this.m_readinessGate;
        }
        set
        {
            this.m_readinessGate = value;
        }
    }
    [Inject]
    public BattleStatsServices ServiceFactory
    {
        private get
        {
            return this.m_serviceFactory;
        }
        set
        {
            this.m_serviceFactory = value;
        }
    }
    [Inject]
    public GunTypeValidator SlotProvider
    {
        private get
        {
            return this.m_slotProvider;
        }
        set
        {
            this.m_slotProvider = value;
        }
    }
    public void Execute()
    {
        this.Run();
    }
    /// <summary>
    /// Nothing is fetched or saved here; the whole chain starts later, from OwnRoboDataIsReady.
    /// </summary>
    private void Run()
    {
        this.RobotDataAccess.RunWhenReady = new Action(this.OwnRoboDataIsReady);
    }
    private void DownloadExternalRobotRevision()
    {
        // The answer stores the revision in m_externalPilotState. An error goes to
        // OnDownloadRevisionError instead and leaves the field null.
        FetchPilotStateFileCommand fetchPilotStateFileCommand = this.m_requestFactory.Create<FetchPilotStateFileCommand>();
        fetchPilotStateFileCommand.SetAnswer(new ServiceAnswer<ExternalPilotStateRevision>(delegate (ExternalPilotStateRevision p)
        {
            this.m_externalPilotState = p;
        }, new Action<ServiceBehaviour>(this.OnDownloadRevisionError)));
        FetchPilotStateFunctionCommand fetchPilotStateFunctionCommand = this.m_requestFactory.Create<FetchPilotStateFunctionCommand>();
        fetchPilotStateFunctionCommand.Inject(new TimedFlag(0u, true));
        fetchPilotStateFunctionCommand.SetAnswer(new ServiceAnswer<ExternalPilotStateRevision>(new Action<ExternalPilotStateRevision>(this.OnDownloadedWorkshopRobotData), new Action<ServiceBehaviour>(this.OnDownloadRevisionError)));
        // Both fetches run side by side, and onComplete is the single place where their results
        // are brought together.
        ParallelTaskCollection parallelTaskCollection = new ParallelTaskCollection();
        parallelTaskCollection.Add(fetchPilotStateFileCommand);
        parallelTaskCollection.Add(fetchPilotStateFunctionCommand);
        parallelTaskCollection.onComplete += new Action(this.OnDonwloadExternalCompleted);
        TaskRunner.Instance.Run(parallelTaskCollection.GetEnumerator(), true);
    }
    private void OnDownloadedWorkshopRobotData(ExternalPilotStateRevision state)
    {
        this.m_workshopPilotState = state;
    }
    private void OnDownloadRevisionError(ServiceBehaviour error)
    {
        ErrorWindow.ShowStandardErrorWindow(error);
    }
    /// <summary>
    /// Either fetch may have taken the error path, which has already shown an error window. In that
    /// case the method returns with no save and no launch.
    /// </summary>
    private void OnDonwloadExternalCompleted()
    {
        if (this.m_externalPilotState == null || this.m_workshopPilotState == null)
        {
            return;
        }
        // Level is read into num but is not passed to RobotSaveData; the tier goes into the field
        // so OnRobotSaved can use it.
        uint currentGarageSlot = this.RobotDataAccess.GetCurrentGarageSlot();
        string robotName;
        this.RobotDataAccess.GetLastRobotName(out robotName);
        uint num;
        this.RobotDataAccess.GetLevel(out num);
        this.RobotDataAccess.GetTier(out this.m_robotTier);
        float num2;
        this.RobotDataAccess.GetRank(out num2);
        WeaponCategory selectedPrimaryWeaponCategory = this.SlotProvider.GetSelectedPrimaryWeaponCategory();
        // The garage slot number is written as a string using a format string resolved from the
        // string table.
        RobotSaveData offlinePilotState = new RobotSaveData(robotName, currentGarageSlot.ToString(StringResolver.ResolveString(85275192)), this.m_robotTier, num2, selectedPrimaryWeaponCategory);
        // The image data comes from the external revision and the model data from the workshop
        // revision, each as compressed robot data.
        offlinePilotState.ImageData = this.m_externalPilotState.revisionData.GetCompresesdRobotData();
        offlinePilotState.ModelData = this.m_workshopPilotState.revisionData.GetCompresesdRobotData();
        // The offline request string is emptied before GeneratePilotState is handed the new save
        // data.
        GameTime.s_offlineXMLRequest = string.Empty;
        GameTime.GeneratePilotState(offlinePilotState);
        RobotSaveCommand.offlineRobotDictionary.Clear();
        // The key is the upper-cased display name, so names differing only in case, such as "Tank"
        // and "TANK", map to the same entry.
        RobotSaveCommand.offlineRobotDictionary[offlinePilotState.GetDisplayName().ToUpper()] = offlinePilotState;
        // The request wraps the shared static dictionary, and it is executed before the launch
        // step runs.
        ResourceRequest setOfflinePilotStateCommand = this.ServiceFactory.Create<ResourceRequest, Dictionary<string, RobotSaveData>>(RobotSaveCommand.offlineRobotDictionary);
        setOfflinePilotStateCommand.Execute();
        this.OnRobotSaved();
    }
    /// <summary>
    /// Runs only after a completed save. Subclasses may override it; the base version runs the
    /// launcher built from m_robotTier with TaskRunner.
    /// </summary>
    protected virtual void OnRobotSaved()
    {
        TaskRunner.Instance.Run(this.Session.CreateSimLauncher(this.m_robotTier), false);
    }
    private void OwnRoboDataIsReady()
    {
        // The build and workshop state files are created inside the callback that StartSave is
        // given, and only before the two downloads begin.
        this.ReadinessGate.StartSave(delegate
        {
            GameTime.CreateBuildStateFile();
            GameTime.CreateWorkshopStateFile();
            this.DownloadExternalRobotRevision();
        });
    }
}
