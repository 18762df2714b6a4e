/*
 * The premium screen: it shows the premium offers view that registered itself with the
 * PremiumTimer, and tells the listeners when it is shown (the top bar lights its button).
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.IoC;

internal sealed class StatsScreen : IGuiScreen, IShowPremiumButton
{
    Action _onShow = delegate { };

    [Inject]
    internal PremiumTimer Premium { private get; set; }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SubscribeForShowPremiumButton(Action onShow)
    {
        _onShow += onShow;
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.BuyPremium;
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
        Premium.PremiumView.gameObject.SetActive(true);
        _onShow();
        return ScreenResult.Shown;
    }

    public bool Close()
    {
        Premium.PremiumView.gameObject.SetActive(false);
        return true;
    }

    public bool IsOpen()
    {
        return Premium.PremiumView != null && Premium.PremiumView.gameObject.activeSelf;
    }
}
