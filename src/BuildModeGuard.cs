/// <summary>
/// Decides whether build mode may be entered and offers to repair the robot when it may not.
/// Cube-added and cube-removed listeners, registered after injection and removed on framework
/// destruction, keep the pilot-seat reference and the list of functional cubes current. TryActivate
/// runs its checks in a fixed order and stops at the first failure, which re-shows the build-mode
/// screen with a hint or opens a popup, and then returns false. A popup's confirm button removes
/// the offending cubes through the highlighter, and its decline button does nothing.
/// IsBuildModeValid repeats the same checks without any GUI, apart from the rental check.
/// </summary>
internal sealed class BuildModeGuard : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction
{
    public bool TryActivate()
    {
        // Rental expiry is checked first and only here. Handling is left to BuildRecovery, and
        // activation fails.
        if (BuildRecovery.HasRentalExpired())
        {
            BuildRecovery.OnRentalExpired();
            
            return false;
        }
        // pilotSeat is set by OnCubeAdded and cleared by OnCubeRemoved. The two hint failures show
        // the build-mode screen before raising the hint, so hint listeners fire while that screen
        // is up.
        if (pilotSeat == null)
        {
            GuiScreens.HandleGuiInput(global::GuiScreens.BuildMode, GuiInputType.Show);
            onHint(HintType.ActivateWithNoPilotSeat);
            return false;
        }
        // Having a functional cube is not enough; at least one must report isJoined.
        if (!HasConnectedFunctionalCube())
        {
            GuiScreens.HandleGuiInput(global::GuiScreens.BuildMode, GuiInputType.Show);
            onHint(HintType.DisconnectedFunctionalCubes);
            return false;
        }

        // From here on, each failure opens a popup whose confirm button can repair that one
        // problem. The method still returns false, so activation has to be tried again after the
        // repair. Only the first failing check is reported: a robot with both detached cubes and
        // excess CPU shows only the detached-cubes popup.
        if (DetachedCubes.GetDetachedCubes().Count > 0)
        {
            ShowDetachedCubesPopup();
            return false;
        }
        if (IncompatibleCubes.HasAffectedCubes())
        {
            ShowIncompatibleCubesPopup();
            return false;
        }
        if (!GunTypes.HasSingleGunType())
        {
            ShowMultipleGunTypesPopup();
            return false;
        }
        if (ExcessCpu.HasExcessCpu())
        {
            ShowExcessCpuPopup();
            return false;
        }

        if (PlacementGlitches.HasContacts())
        {
            ShowPlacementGlitchPopup();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the same checks in the same order as TryActivate, minus rental expiry, with no screens,
    /// hints or popups. A check added to one method has to be added to the other as well.
    /// </summary>
    public bool IsBuildModeValid()
    {
        if (pilotSeat == null)
        {
            return false;
        }

        if (!HasConnectedFunctionalCube())
        {
            return false;
        }

        if (DetachedCubes.GetDetachedCubes().Count > 0)
        {
            return false;
        }
        if (IncompatibleCubes.HasAffectedCubes())
        {
            return false;
        }
        if (!GunTypes.HasSingleGunType())
        {
            return false;
        }
        if (ExcessCpu.HasExcessCpu())
        {
            return false;
        }

        if (PlacementGlitches.HasContacts())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Takes the list from CopyDetachedCubes rather than GetDetachedCubes. It removes those cubes,
    /// then reports that same list to CubeRemoval.
    /// </summary>
    void FixDetachedCubes()
    {
        System.Collections.Generic.IList<CubeData> list = DetachedCubes.CopyDetachedCubes();
        RemoveCubes(list);
        CubeRemoval.OnCubesRemoved(list);
    }

    /// <summary>
    /// Removes the guns GunTypes reports as belonging to another category. Unlike the detached and
    /// CPU repairs, it does not notify CubeRemoval.
    /// </summary>
    void FixGunTypes()
    {
        System.Collections.Generic.IList<CubeData> list = GunTypes.GetOtherCategoryGuns();
        RemoveCubes(list);
    }

    /// <summary>
    /// CubeRemoval is told about the cubes before they are removed, which is the reverse of
    /// FixDetachedCubes. The monitor's picked set is cleared only after the removal.
    /// </summary>
    void FixExcessCpu()
    {
        System.Collections.Generic.IList<CubeData> list = ExcessCpu.PickExcessCubes();
        CubeRemoval.OnCubesRemoved(list);
        RemoveCubes(list);
        ExcessCpu.ClearExcessCubes();
    }

    /// <summary>
    /// The affected list is fetched before Suspend, and the cubes are removed while the tracker is
    /// suspended. Resume follows the removal.
    /// </summary>
    void FixIncompatibleCubes()
    {
        System.Collections.Generic.IList<CubeData> list = IncompatibleCubes.GetAffectedCubes();
        IncompatibleCubes.Suspend();
        RemoveCubes(list);
        IncompatibleCubes.Resume();
    }

    /// <summary>
    /// Removes each listed cube in order through Highlighter; an empty list does nothing.
    /// </summary>
    void RemoveCubes(System.Collections.Generic.IList<CubeData> cubeObjects)
    {
        for (int i = 0; i < cubeObjects.Count; i++)
        {
            Highlighter.RemoveCube(cubeObjects[i]);
        }
    }

    /// <summary>
    /// This popup has a single button with an empty callback, so the player is told about the
    /// glitch but nothing is repaired.
    /// </summary>
    void ShowPlacementGlitchPopup()
    {

        string title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.PLACEMENT_GLITCH_DETECTED);
        string body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.PLACEMENT_GLITCH_DETECTED);
        string button_yes = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092));

        GenericErrorData errorData = new GenericErrorData(title, body, button_yes, delegate() { });

        ErrorPopups.ShowError(errorData);

    }
    /// <summary>
    /// A linear scan that returns true at the first joined cube; an empty list gives false.
    /// </summary>
    bool HasConnectedFunctionalCube()
    {

        for (int i = 0; i < functionalCubes.Count; i++)
        {
            if (functionalCubes[i].GetData().isJoined)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A cube counts either as the pilot seat or as functional, never both. A second pilot seat
    /// replaces the stored reference.
    /// </summary>
    void OnCubeAdded(Byte3 key, Cube value)
    {
        if (CubeTypes.IsPilotSeat(value.GetData().GetPersistentData().cubeType))
        {
            pilotSeat = value;
        }
        else if (IsFunctionalCube(value))
        {
            functionalCubes.Add(value);
        }
    }

    /// <summary>
    /// Removing any pilot-seat cube sets pilotSeat to null, whichever seat was stored. Functional
    /// cubes are removed by reference, one occurrence per call.
    /// </summary>
    void OnCubeRemoved(Byte3 key, Cube value)
    {
        if (CubeTypes.IsPilotSeat(value.GetData().GetPersistentData().cubeType))
        {
            pilotSeat = null;
        }
        else if (IsFunctionalCube(value))
        {
            functionalCubes.Remove(value);
        }
    }

    /// <summary>
    /// Any category other than chassis, cosmetic or special counts as functional.
    /// </summary>
    bool IsFunctionalCube(Cube cubeEnt) => cubeEnt.GetData().GetPersistentData().category != CubeCategory.Chassis
               && cubeEnt.GetData().GetPersistentData().category != CubeCategory.Cosmetic
               && cubeEnt.GetData().GetPersistentData().category != CubeCategory.Special;

    /// <summary>
    /// Uses the injected CubeEvents, so injection must be complete before this runs.
    /// </summary>
    public void OnDependenciesInjected()
    {
        CubeEvents.AddCubeAddedListener(OnCubeAdded);
        CubeEvents.AddCubeRemovedListener(OnCubeRemoved);
    }

    /// <summary>
    /// Detaches the same two method-group handlers, so no cube events reach the guard after
    /// teardown.
    /// </summary>
    public void OnFrameworkDestroyed() { CubeEvents.RemoveCubeAddedListener(OnCubeAdded); CubeEvents.RemoveCubeRemovedListener(OnCubeRemoved); }

    /// <summary>
    /// The decline handlers are empty: declining leaves the robot unchanged, and activation keeps
    /// failing until the problem is resolved.
    /// </summary>
    static void OnDetachedCubesDeclined() { }
    static void OnExcessCpuDeclined() { }
    static void OnIncompatibleCubesDeclined() { }

    void OnGunTypesConfirmed()
    {
        FixGunTypes();
    }

    void ShowDetachedCubesPopup()
    {

        string title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.DETACHED_CUBES_DETECTED);
        string body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.DETACHED_CUBES_DETECTED);
        string button_yes = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092));
        string button_no = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85277873));

        GenericErrorData errorData = new GenericErrorData(title, body, button_yes, button_no, () => FixDetachedCubes(), OnDetachedCubesDeclined);

        ErrorPopups.ShowError(errorData);

    }


    void ShowMultipleGunTypesPopup()
    {

        string title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.MULTIPLE_GUN_TYPES);
        string body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.MULTIPLE_GUN_TYPES);
        string button_yes = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092));
        string button_no = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85277873));
        // The gun-type popup declines with an inline empty delegate, which has the same effect as
        // the named decline handlers.
        GenericErrorData errorData = new GenericErrorData(title, body, button_yes, button_no, OnGunTypesConfirmed, delegate () { });

        ErrorPopups.ShowError(errorData);

    }

    void ShowExcessCpuPopup()
    {

        string title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.EXCESS_CPU_USED);
        string body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.EXCESS_CPU_USED);
        string button_yes = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092));
        string button_no = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85277873));

        GenericErrorData errorData = new GenericErrorData(title, body, button_yes, button_no, () => FixExcessCpu(), OnExcessCpuDeclined);

        ErrorPopups.ShowError(errorData);
    }

    void ShowIncompatibleCubesPopup()
    {

        string title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.INCOMPATIBLE_CUBES);
        string body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.INCOMPATIBLE_CUBES);
        string button_yes = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092));
        string button_no = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85277873));

        GenericErrorData errorData = new GenericErrorData(title, body, button_yes, button_no, () => FixIncompatibleCubes(), OnIncompatibleCubesDeclined);

        ErrorPopups.ShowError(errorData);

    }

    /// <summary>
    /// Synchronized locks on the instance, so a concurrent add and remove cannot lose a delegate
    /// while the multicast is combined.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddHintListener(System.Action<HintType> a)
    {
        onHint += a;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveHintListener(System.Action<HintType> a)
    {
        onHint -= a;
    }
    /// <summary>
    /// Starts as a no-op, so onHint can be invoked without a null check even when no listener is
    /// registered.
    /// </summary>
    private System.Action<HintType> onHint = delegate (HintType a) { };

    private System.Collections.Generic.List<Cube> functionalCubes = new System.Collections.Generic.List<Cube>();

    private Cube pilotSeat;
    private ChunkStorage cubeEvents;
    private DetachedCubeFinder detachedCubes;
    private CubeCollection highlighter;
    private InfoScreen errorPopups;
    private CubeContactTracker placementGlitches;
    private CubePowerTable cubeTypes;
    private GunTypeValidator gunTypes;
    private ExcessCpuMonitor excessCpu;
    private AffectedCubeTracker incompatibleCubes;
    private CubeSpawnRules spawnRules;
    private ChunkMeshManager cubeRemoval;
    private GuiScreenController guiScreens;
    private GarageController buildRecovery;

    /// <summary>
    /// Each dependency is set by Svelto's injector through a setter. The getters are private, so
    /// only this class reads them.
    /// </summary>
    [Svelto.IoC.Inject]
    internal ChunkStorage CubeEvents { private get { return cubeEvents; } set { cubeEvents = value; } }
    [Svelto.IoC.Inject]
    internal DetachedCubeFinder DetachedCubes { private get { return detachedCubes; } set { detachedCubes = value; } }
    [Svelto.IoC.Inject]
    internal CubeCollection Highlighter { private get { return highlighter; } set { highlighter = value; } }
    [Svelto.IoC.Inject]
    internal InfoScreen ErrorPopups { private get { return errorPopups; } set { errorPopups = value; } }
    [Svelto.IoC.Inject]
    internal CubeContactTracker PlacementGlitches { private get { return placementGlitches; } set { placementGlitches = value; } }
    [Svelto.IoC.Inject]
    internal CubePowerTable CubeTypes { private get { return cubeTypes; } set { cubeTypes = value; } }
    [Svelto.IoC.Inject]
    internal GunTypeValidator GunTypes { private get { return gunTypes; } set { gunTypes = value; } }
    [Svelto.IoC.Inject]
    internal ExcessCpuMonitor ExcessCpu { private get { return excessCpu; } set { excessCpu = value; } }
    [Svelto.IoC.Inject]
    internal AffectedCubeTracker IncompatibleCubes { private get { return incompatibleCubes; } set { incompatibleCubes = value; } }
    [Svelto.IoC.Inject]
    internal CubeSpawnRules SpawnRules { private get { return spawnRules; } set { spawnRules = value; } }
    [Svelto.IoC.Inject]
    internal ChunkMeshManager CubeRemoval { private get { return cubeRemoval; } set { cubeRemoval = value; } }
    [Svelto.IoC.Inject]
    internal GuiScreenController GuiScreens { private get { return guiScreens; } set { guiScreens = value; } }
    [Svelto.IoC.Inject]
    internal GarageController BuildRecovery { private get { return buildRecovery; } set { buildRecovery = value; } }
}
