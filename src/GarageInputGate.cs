/*
 * The top bar as a screen: the TopBar view registers itself here (topBar). The
 * navigator sets its style after each change of screen; opening it shows the bar without taking
 * the keyboard from the screen that is up. EnableBuildMode switches the build-mode button on or off (a rental
 * robot can't be built on).
 */
using Mothership;

internal sealed class GarageInputGate : IGuiScreen
{
    public TopBar topBar;

    public void EnableBuildMode(bool enableBuildMode)
    {
        topBar.EnableBuildMode(enableBuildMode);
    }

    public void SetTopBarStyle(TopBarStyle style)
    {
        if (topBar != null)
        {
            topBar.SetDisplayStyle(style);
        }
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.TopBar;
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
        topBar.Show();
        SetTopBarStyle(TopBarStyle.Default);
        return ScreenResult.PassKeyboardInput;
    }

    public bool Close()
    {
        topBar.Hide();
        return true;
    }

    public bool IsOpen()
    {
        return topBar != null && topBar.IsActive();
    }
}
