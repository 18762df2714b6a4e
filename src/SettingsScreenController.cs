/*
 * Adapts the settings screen to the GUI screen interface and shows or hides the screen on request.
 * It reports a fixed screen id, an off-screen top bar, Esc-only shortcuts and stackable behaviour.
 * The explicit IGuiScreen members forward to the public methods.
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.ES.Legacy;

internal sealed class SettingsScreenController : IGuiScreen, IComponent
{
    public SettingsScreen Screen;
    Action OnEnterSettingScreen = () => { };

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddShowCallback(Action value)
    {
        OnEnterSettingScreen += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveShowCallback(Action value)
    {
        OnEnterSettingScreen -= value;
    }

    public GuiScreens GetScreenId()
    {
        return GuiScreens.SettingsScreen;
    }

    public TopBarStyle GetTopBarStyle()
    {
        return TopBarStyle.OffScreen;
    }

    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.OnlyEsc;
    }

    public bool IsStackable()
    {
        return true;
    }

    public ScreenResult ShowScreen()
    {
        Screen.Show();
        // Show callbacks run after the screen is shown.
        OnEnterSettingScreen();

        return ScreenResult.Success;
    }

    public bool HideScreen()
    {
        Screen.Hide();

        return true;
    }

    public bool IsScreenActive()
    {
        // With no screen assigned the controller reports inactive instead of throwing.
        if (Screen == null)
            return false;

        return Screen.IsActive();
    }

    GuiScreens IGuiScreen.GetScreen() { return GetScreenId(); }
    ScreenResult IGuiScreen.Open() { return ShowScreen(); }
    bool IGuiScreen.Close() { return HideScreen(); }
    bool IGuiScreen.IsOpen() { return IsScreenActive(); }
}
