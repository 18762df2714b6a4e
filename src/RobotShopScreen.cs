/*
 * The robot shop screen: the robot shop view bound as IRobotShopView opens (GetState), closes
 * (IsReady) and says whether it is up (IsActive). The listeners hear when it is shown (the top bar
 * lights its button).
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.IoC;

internal sealed class RobotShopScreen : IGuiScreen, IShowNewShopButton
{
    Action _onShow = delegate { };

    [Inject]
    internal IRobotShopView RobotShop { private get; set; }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SubscribeForShowShopButton(Action onShow)
    {
        _onShow += onShow;
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.RobotShop;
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
        ScreenResult result = RobotShop.GetState();
        if (result == ScreenResult.Shown)
        {
            _onShow();
        }
        return result;
    }

    public bool Close()
    {
        return RobotShop.IsReady();
    }

    public bool IsOpen()
    {
        return RobotShop.IsActive();
    }
}
