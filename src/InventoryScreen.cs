/*
 * The Galaxy Cash screen, where the player buys GC with real money: it shows the view that
 * registered itself, and opening it tells the listeners (the top bar lights its button).
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class InventoryScreen : IGuiScreen, IShowGalaxyCashButton
{
    internal UnityEngine.GameObject View;
    Action _onShow = delegate { };

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SubscribeForShowGalaxyCashButton(Action onShow)
    {
        _onShow += onShow;
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.GalaxyCash;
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
        View.SetActive(true);
        _onShow();
        return ScreenResult.Shown;
    }

    public bool Close()
    {
        View.SetActive(false);
        return true;
    }

    public bool IsOpen()
    {
        return View != null && View.activeSelf;
    }
}
