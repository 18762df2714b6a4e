/// <summary>
/// Test-mode screen that is not an overlay, keeps the top bar off screen, leaves the cursor
/// unlocked and accepts only the Esc shortcut. Opening it asks BuildModeGuard to activate. On
/// success it builds game rules, wraps them in a TestMode MatchInfo, runs a factory-built
/// RunTaskStep with that match and the app flags, and returns Stop. Otherwise it returns Continue.
/// Close and IsOpen forward to IsOverlay and IsSingleInstance.
/// </summary>
internal sealed class TestModeLauncher : IGuiScreen, Svelto.ES.Legacy.IComponent
{
    [Svelto.IoC.Inject]
    public AppFlags GameSettings { private get; set; }
    [Svelto.IoC.Inject]
    public ICommandFactory ContextFactory { private get; set; }
    [Svelto.IoC.Inject]
    public GuiScreenController GuiManager { private get; set; }
    [Svelto.IoC.Inject]
    public BuildModeGuard GameStateProvider { private get; set; }
    public GuiScreens GetStartScreen() { return GuiScreens.TestMode; }
    public TopBarStyle GetTopBarStyle() { return TopBarStyle.OffScreen; }
    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.OnlyEsc;
    }
    public bool IsCursorLocked() { return false; }
    public bool IsOverlay() { return false; }

    public ScreenResult EnterState()
    {
        if (GameStateProvider.TryActivate())
        {
            StartTest();
            return ScreenResult.Stop;
        }

        return ScreenResult.Continue;
    }

    public bool IsSingleInstance()
    {
        return true;
    }

    private void StartTest()
    {
        GameRules rules = GuiManager.CreateGameRules();
        MatchInfo matchInfo = new MatchInfo(StringResolver.ResolveString(85277825), false, GameModeType.TestMode, 0u, rules);
        RunTaskStep task = ContextFactory.Build<RunTaskStep>(new object[] { matchInfo, GameSettings });
        task.Execute();
    }

    GuiScreens IGuiScreen.GetScreen() { return GetStartScreen(); }
    ScreenResult IGuiScreen.Open() { return EnterState(); }
    bool IGuiScreen.Close() { return IsOverlay(); }
    bool IGuiScreen.IsOpen() { return IsSingleInstance(); }
}
