/*
 * The cube depot screen: it shows and hides the depot view that registered itself with the
 * CubeDepotRegistry, and tells the listeners when it is shown (the top bar lights its button).
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.IoC;

internal sealed class ShopScreen : IGuiScreen, IShowDepotButton
{
    Action _onShow = delegate { };

    [Inject]
    internal CubeDepotRegistry Depot { private get; set; }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SubscribeForShowCubeDepotButton(Action onShow)
    {
        _onShow += onShow;
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.CubeDepot;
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
        Depot.Cube.Show();
        _onShow();
        return ScreenResult.Shown;
    }

    public bool Close()
    {
        Depot.Cube.Hide();
        return true;
    }

    public bool IsOpen()
    {
        return Depot.Cube != null && Depot.Cube.IsActive();
    }
}
