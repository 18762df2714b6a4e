/*
 * The league screen (GuiScreens.LeagueScreen): the league view registers with it, and opening the
 * screen shows the view and loads the league battle parameters. The request keeps them in the
 * session (SessionState2), where a later load finds them; the screen's own answer uses none.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class ConfigStore : IGuiScreen, Svelto.ES.Legacy.IComponent
{
    Mothership.LeagueScreen _screen;

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    public void RegisterLeagueScreen(Mothership.LeagueScreen screen)
    {
        _screen = screen;
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.LeagueScreen;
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
        _screen.Show();
        RequestFactory.Create<ILeagueBattleParametersRequest>()
            .SetAnswer(new ServiceAnswer<uint[]>(parameters => { }, ErrorWindow.ShowStandardErrorWindow))
            .Execute();
        return ScreenResult.Shown;
    }

    public bool Close()
    {
        _screen.Hide();
        return true;
    }

    public bool IsOpen()
    {
        return _screen != null && _screen.IsActive();
    }
}
