/*
 * The garage's level rewards screen: after a battle it loads what the player earned (LoadRewards), says
 * when that answer is in (IsLoaded) and, if there is anything, opens the screen (ShowRewardsScreen), which fills and
 * shows the rewards panels that have registered with it. Any key dismisses it; the panels then
 * play their closing.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class IRewardsPresenter : IGuiScreen, Svelto.ES.Legacy.IComponent
{
    LastBattleRewards _rewards;
    bool _loaded;
    HeroBonusesRewardsWidget _heroBonusesWidget;

    [Inject]
    public IServiceRequestFactory RequestFactory { private get; set; }

    [Inject]
    public GuiScreenController ScreenController { private get; set; }

    public IViewComponent onLevelRewardsWidgetLoaded { private get; set; }

    public void RegisterHeroBonusesRewardsWidget(HeroBonusesRewardsWidget widget)
    {
        _heroBonusesWidget = widget;
    }

    public void LoadRewards()
    {
        _loaded = false;
        RequestFactory.Create<ILastResultsRequest>()
            .SetAnswer(new ServiceAnswer<LastBattleRewards>(OnRewardsLoaded, OnRewardsFailed))
            .Execute();
    }

    public bool IsLoaded()
    {
        return _loaded;
    }

    public void ShowRewardsScreen()
    {
        if (_rewards != null)
        {
            ScreenController.RequestGuiInputChange(GuiScreens.LevelRewards, GuiInputType.Show);
        }
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.LevelRewards;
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
        if (_rewards == null)
        {
            return ScreenResult.NotShown;
        }
        ShowRewards();
        return ScreenResult.Shown;
    }

    public bool Close()
    {
        HideRewards();
        return true;
    }

    public bool IsOpen()
    {
        return IsWidgetActive();
    }

    public bool IsWidgetActive()
    {
        return (onLevelRewardsWidgetLoaded != null && onLevelRewardsWidgetLoaded.IsActive())
            || (_heroBonusesWidget != null && _heroBonusesWidget.IsActive());
    }

    void ShowRewards()
    {
        LastBattleRewards rewards = _rewards;
        _rewards = null;
        if (onLevelRewardsWidgetLoaded != null)
        {
            onLevelRewardsWidgetLoaded.SetValues(rewards.result, rewards.levelRewardPoints, rewards.completedGoalsReward,
                rewards.repairReward, rewards.defendingReward, rewards.protectReward, rewards.killsReward,
                rewards.assistReward, rewards.upkeepReward, rewards.scoutReward, rewards.spotBonus, rewards.winReward,
                rewards.underdogBonus, rewards.isFirstMatch, rewards.isRanked, new System.Collections.Generic.List<string>(rewards.premiumUsers),
                rewards.currentTier, rewards.kipContribution, rewards.gameMode);
            onLevelRewardsWidgetLoaded.PlayShowAnimations();
        }
        if (_heroBonusesWidget != null)
        {
            string player = PlayerIOSession.GetInstance().GetUserId();
            System.Collections.Generic.List<string> others = new System.Collections.Generic.List<string>(rewards.premiumUsers);
            others.Remove(player);
            _heroBonusesWidget.SetValues(rewards.standardRp, rewards.premiumRp, rewards.currentTier, rewards.standardXp,
                rewards.premiumXp, others, rewards.premiumUsers.Contains(player));
            _heroBonusesWidget.Show();
        }
    }

    void HideRewards()
    {
        if (onLevelRewardsWidgetLoaded != null && onLevelRewardsWidgetLoaded.IsActive())
        {
            onLevelRewardsWidgetLoaded.PlayHideAimations(onLevelRewardsWidgetLoaded.Hide);
        }
        if (_heroBonusesWidget != null && _heroBonusesWidget.IsActive())
        {
            _heroBonusesWidget.Hide();
        }
    }

    void OnRewardsLoaded(LastBattleRewards rewards)
    {
        _rewards = rewards;
        _loaded = true;
    }

    void OnRewardsFailed(ServiceBehaviour behaviour)
    {
        _loaded = true;
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }
}
