/*
 * The battle countdown screen as the mothership registers it: the BattleLauncher counts down and
 * starts the battle of the picked game mode.
 */
using Svelto.IoC;

internal sealed class PlanetScreen : IGuiScreen
{
    [Inject]
    internal BattleLauncher Launcher { private get; set; }

    public GuiScreens GetScreen()
    {
        return Launcher.GetScreen();
    }

    public TopBarStyle GetTopBarStyle()
    {
        return Launcher.GetTopBarStyle();
    }

    public ShortCutMode GetShortCutMode()
    {
        return Launcher.GetShortCutMode();
    }

    public ScreenResult Open()
    {
        return Launcher.Open();
    }

    public bool Close()
    {
        return Launcher.Close();
    }

    public bool IsOpen()
    {
        return Launcher.IsOpen();
    }
}
