/*
 * The build mode screen, where the player edits the robot of the current garage slot (the edit
 * input works while it is the current screen). It opens only while the top bar lets the robot be
 * built on (not a rental), and each frame it leaves build mode once that is no longer so.
 */
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class LoadoutScreen : IGuiScreen, ITickable
{
    bool _isOpen;

    [Inject]
    internal GarageInputGate TopBarGate { private get; set; }

    [Inject]
    internal GuiScreenController Screens { private get; set; }

    public GuiScreens GetScreen()
    {
        return GuiScreens.BuildMode;
    }

    public TopBarStyle GetTopBarStyle()
    {
        return TopBarStyle.Default;
    }

    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.AllShortCuts;
    }

    public ScreenResult Open()
    {
        if (CanBuild() == false)
        {
            return ScreenResult.NotShown;
        }
        _isOpen = true;
        return ScreenResult.Shown;
    }

    public bool Close()
    {
        _isOpen = false;
        return true;
    }

    public bool IsOpen()
    {
        return _isOpen;
    }

    public void Tick(float deltaSec)
    {
        if (_isOpen && CanBuild() == false)
        {
            Screens.HandleGuiInput(GuiScreens.BuildMode, GuiInputType.Hide);
        }
    }

    bool CanBuild()
    {
        return TopBarGate.topBar == null || TopBarGate.topBar.BuildModeEnabled();
    }
}
