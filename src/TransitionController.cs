/*
 * The transitions of the mothership's start, in (TransitionIn) and out (TransitionOut) of the post-battle screens,
 * and the range pop-up that registers itself here (rangeWidget). A transition has ended (HasTransitionEnded) once
 * the pop-up is not playing. As a screen it shows the pop-up; leaving it plays the pop-up's closing
 * clip, after which the pop-up closes the screen itself.
 */
internal sealed class TransitionController : IGuiScreen
{
    bool _transitionIn;

    public RangeUpWidget rangeWidget;

    public void TransitionIn()
    {
        _transitionIn = true;
    }

    public void TransitionOut()
    {
        _transitionIn = false;
    }

    public bool HasTransitionEnded()
    {
        return rangeWidget == null || rangeWidget.IsActive() == false;
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.LastBattleScore;
    }

    public TopBarStyle GetTopBarStyle()
    {
        return TopBarStyle.OffScreen;
    }

    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.AnyKeyClear;
    }

    public ScreenResult Open()
    {
        if (_transitionIn && rangeWidget != null)
        {
            rangeWidget.PlayShowAnimations();
            return ScreenResult.Shown;
        }
        return ScreenResult.NotShown;
    }

    public bool Close()
    {
        if (rangeWidget != null && rangeWidget.IsActive())
        {
            rangeWidget.PlayHideAnimations();
            return false;
        }
        return true;
    }

    public bool IsOpen()
    {
        return rangeWidget != null && rangeWidget.IsActive();
    }
}
