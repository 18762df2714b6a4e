/// <summary>
/// Drives the enter-planet dialogue screen: the IGuiScreen calls map onto showing, hiding and
/// querying the dialogue view, and opening fills in each game mode's availability. The view must be
/// given through SetPlanetDialogue before the screen is opened or closed, and the availability
/// sources are injected. Opening runs the registered on-shown actions after the view is shown.
/// </summary>
internal sealed class PlanetDialoguePresenter : IGuiScreen, Svelto.ES.Legacy.IComponent
{
    Mothership.EnterPlanetDialogue dialogueView;

    event System.Action _updateView;

    public PlanetDialoguePresenter()
    {
        // Starting with an empty handler lets OnEnter invoke the event without a null check.
        _updateView = () => { };
    }

    /// <summary>
    /// Synchronized takes the instance lock, so adding and removing handlers cannot interleave.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddOnShown(System.Action a)
    {
        _updateView += a;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveOnShown(System.Action a)
    {
        _updateView -= a;
    }

    [Svelto.IoC.Inject]
    public ClassicModeAvailability ClassicModeSource
    {
        private get;
        set;
    }

    [Svelto.IoC.Inject]
    public NormalModeAvailability BattleOnlineSource
    {
        private get;
        set;
    }

    [Svelto.IoC.Inject]
    public ServiceInitializer RankedModeSource
    {
        private get;
        set;
    }

    [Svelto.IoC.Inject]
    public PitModeAvailability PitModeSource
    {
        private get;
        set;
    }

    [Svelto.IoC.Inject]
    public Svelto.ServiceLayer.IServiceRequestFactory ServiceRequestFactory
    {
        private get;
        set;
    }

    [Svelto.IoC.Inject]
    public RemoteDataPresenter ProfileProvider
    {
        private get;
        set;
    }

    public GuiScreens GetGuiScreen() { return GuiScreens.EnterPlanetDialogue; }
    public TopBarStyle GetTopBarStyle() { return TopBarStyle.FullScreenInterface; }
    public ShortCutMode GetShortCutMode() { return ShortCutMode.AllShortCuts; }
    public bool IsBackAllowed() { return true; }

    public void SetPlanetDialogue(Mothership.EnterPlanetDialogue view)
    {
        dialogueView = view;
    }

    public bool IsDialogueActive()
    {
        // Returns false instead of throwing when no view has been set yet.
        if (dialogueView == null) return false;

        return dialogueView.IsActive();
    }

    public ScreenResult OnEnter()
    {
        dialogueView.Show();

		// Fixed locked states are applied first, so the on-shown actions below run while these are
		// in place; UpdateAvailability then replaces all four with values from the sources.
		dialogueView.SetBattleOnlineAvailability (GameModeAvailabilityState.MegabotCpuTooLow);
		dialogueView.SetClassicModeAvailability (GameModeAvailabilityState.RankingTooLowLocked);
		dialogueView.SetPitModeAvailability (GameModeAvailabilityState.RankingTooLowLocked);
		dialogueView.SetRankedModeAvailability (GameModeAvailabilityState.RankingTooLowLocked);

        _updateView();
		UpdateAvailability();

        return ScreenResult.Shown;
    }

    public bool OnExit()
    {
        dialogueView.Hide();

        return true;
    }

    void UpdateAvailability()
    {
        // Each injected source decides one mode, and each must be injected before the screen
        // opens.
        dialogueView.SetBattleOnlineAvailability(BattleOnlineSource.CanPlayMatchmakingBattle());
        dialogueView.SetClassicModeAvailability(ClassicModeSource.CanPlayClassicGameMode());
        dialogueView.SetPitModeAvailability(PitModeSource.CanUsePit());
        dialogueView.SetRankedModeAvailability(RankedModeSource.GetAvailabilityState());
    }

    /// <summary>
    /// The explicit interface members only forward to the public methods.
    /// </summary>
    GuiScreens IGuiScreen.GetScreen() { return GetGuiScreen(); }
    ScreenResult IGuiScreen.Open() { return OnEnter(); }
    bool IGuiScreen.Close() { return OnExit(); }
    bool IGuiScreen.IsOpen() { return IsDialogueActive(); }
}
