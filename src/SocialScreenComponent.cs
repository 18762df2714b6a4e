/*
 * The social screen (friends and platoon): opening it tells the listeners that it is shown, so
 * that they refresh what it lists.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class SocialScreenComponent : IGuiScreen
{
    bool _isOpen;
    Action _onShow = delegate { };

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddShowCallback(Action callback)
    {
        _onShow += callback;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveShowCallback(Action callback)
    {
        _onShow -= callback;
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.Social;
    }

    public TopBarStyle GetTopBarStyle()
    {
        return TopBarStyle.FullScreenInterface;
    }

    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.OnlyGUINoSwitching;
    }

    public ScreenResult Open()
    {
        _isOpen = true;
        _onShow();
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
}
