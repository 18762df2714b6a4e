/*
 * The progression jobs: the player's level and experience with the level-up screen (J22), the
 * rewards of the last battle shown in the garage (J23), the player stats screen (J24) and the
 * league screen (J25). Each test binds what the job needs as MainLevel binds it, gives the views
 * the objects the mothership scene gives them, answers as the PlayerIO server stand-in and runs
 * the engine's frames. Then the rules the jobs rest on: a level-up across two levels, no rewards
 * to show, stats with none yet.
 */
using System;
using System.Reflection;
using GameServers;
using Mothership;
using Svelto.IoC;
using Svelto.IoC.Extensions.Context;
using Svelto.ServiceLayer;
using UnityEngine;
using Xunit;

public class ProgressionTests
{
    /* A fresh engine, the session's caches of the tables and robots the tests load emptied, the
       task runner no longer quitting, and the logged-in player's saved data, emptied. */
    internal static UserStore Start()
    {
        EngineHost.Reset();
        MainThreadCaller.Init();
        typeof(Svelto.Tasks.RunnerBehaviour).GetField("_isQuitting", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        SessionState2.LevelTable = null;
        SessionState2.eex = null;
        SessionState2.GarageSlots = new System.Collections.Generic.Dictionary<uint, GarageSlotData>();
        SessionState2.leagueBattleParameter0 = null;
        SessionState2.leagueBattleParameter1 = null;
        GameDataServices.LevelTable.Clear();
        PlayerIOSession session = PlayerIOSession.GetInstance();
        if (session.GetClient() == null || session.GetUserId() != "player")
        {
            // another test's player: a session of its own, with its own services connection
            typeof(PlayerIOSession).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            session = PlayerIOSession.GetInstance();
            bool loggedIn = false;
            session.RegisterUser("player", "token", client => loggedIn = true, error => { throw new Exception(error.Message); });
            RunUntil(() => loggedIn);
        }
        UserStore user = PlayerIOServer.User(session.GetUserId());
        user.Clear();
        return user;
    }

    internal static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            EngineHost.Frame();
        }
        Assert.True(done());
    }

    /* The mothership's bindings of the player's level, as MainLevel makes them. */
    internal static IContainer Mothership()
    {
        IContainer container = new ContextContainer(new ContextNotifier());
        container.Bind<IServiceRequestFactory>().AsSingle<ServiceRequestFactory2>();
        container.Bind<IPlayerLevel>().AsSingle<PlayerLevel>();
        container.Bind<IPlayerLevelData>().AsSingle<PlayerLevelProvider>();
        container.Bind<ITotalRPEarned>().AsSingle<TotalRPEarnedService>();
        container.Bind<IPlayerLevelAdvancementController>().AsSingle<PlayerLevelProgressController>();
        container.Bind<ICubeCatalog>().AsSingle<CubeCatalog>();
        container.Bind<CubeInventoryService>().AsSingle<CubeTypeRegistry>();
        container.Bind<IUnlockedItemsData>().AsSingle<UnlockedItemsProvider>();
        container.Bind<IWallet>().AsSingle<Wallet>();
        container.Bind<Svelto.Factories.IGameObjectFactory>().AsSingle<Svelto.Factories.IGameObjectFactory>(new Svelto.Factories.GameObjectFactory(null));
        return container;
    }

    /* A view as the scene holds it: its object, and one child object for each of its labels,
       sprites, lists and panels. */
    internal static T View<T>() where T : MonoBehaviour
    {
        GameObject root = new GameObject(typeof(T).Name);
        T view = root.AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(GameObject))
            {
                GameObject child = new GameObject(field.Name);
                child.transform.parent = root.transform;
                field.SetValue(view, child);
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType) && field.FieldType != typeof(Transform))
            {
                GameObject child = new GameObject(field.Name);
                child.transform.parent = root.transform;
                field.SetValue(view, child.AddComponent(field.FieldType));
            }
        }
        return view;
    }

    internal static void LevelTable()
    {
        GameDataServices.LevelTable.Add(new uint[] { 0u, 10u });
        GameDataServices.LevelTable.Add(new uint[] { 100u, 20u });
        GameDataServices.LevelTable.Add(new uint[] { 200u, 30u });
        GameDataServices.LevelTable.Add(new uint[] { 400u, 40u });
    }

    [Fact]
    public void TheGarageShowsTheSavedLevelAndHowFarTheNextLevelIs()
    {
        UserStore user = Start();
        user.Set(PlayerServices.Level, 2u);
        user.Set(PlayerServices.TotalRp, 250u);
        LevelTable();
        IContainer container = Mothership();

        HUDPlayerLevelUpdater hud = View<HUDPlayerLevelUpdater>();
        container.Inject(hud);
        float progress = -1f;
        container.Build<IPlayerLevelAdvancementController>().OnPlayerLevelProgressLoaded(value => progress = value);
        RunUntil(() => progress >= 0f && hud.playerLevelValueLabel.text == "2");

        Assert.Equal(0.25f, progress);
    }

    [Fact]
    public void ALevelUpTheServerReportsOpensTheLevelUpScreenWithTheNewLevelAndCpu()
    {
        UserStore user = Start();
        user.Set(PlayerServices.Level, 1u);
        user.Set(ProgressionServices.PendingLevelUp, new object[] { 2u, 250u, 30u });
        LevelTable();
        IContainer container = Mothership();
        GuiScreenController screens = container.Build<GuiScreenController>();
        LevelUpPresenter presenter = container.Build<LevelUpPresenter>();
        screens.AddScreens(new ComponentBase3[] { presenter });
        Mothership.LevelUpMothershipWidget widget = View<Mothership.LevelUpMothershipWidget>();
        container.Inject(widget);
        HUDPlayerLevelUpdater hud = View<HUDPlayerLevelUpdater>();
        container.Inject(hud);
        RunUntil(() => hud.playerLevelValueLabel.text == "1");

        presenter.RequestLevelUpData();
        RunUntil(presenter.IsReady);
        presenter.ShowLevelUp();

        Assert.Equal(GuiScreens.LevelUpScreen, screens.GetCurrentScreen());
        Assert.True(presenter.IsWidgetActive());
        Assert.Equal("2", widget.levelLabel.text);
        Assert.Equal("30", widget.cpuLabel.text);
        Assert.Equal("2", hud.playerLevelValueLabel.text);
        Assert.Null(user.Get<object[]>(ProgressionServices.PendingLevelUp, null));
    }

    [Fact]
    public void ExperienceWorthTwoLevelsRaisesTheLevelByTwoInOneStep()
    {
        UserStore user = Start();
        user.Set(PlayerServices.TotalRp, 50u);
        LevelTable();
        IContainer container = Mothership();
        IPlayerLevelAdvancementController advancement = container.Build<IPlayerLevelAdvancementController>();
        float progress = -1f;
        advancement.OnPlayerLevelProgressLoaded(value => progress = value);
        RunUntil(() => progress >= 0f);
        System.Collections.Generic.List<uint> levelUps = new System.Collections.Generic.List<uint>();
        container.Build<IPlayerLevel>().OnPlayerLevelChangedAfterLoading(levelUps.Add);

        advancement.UpdatePlayerXP(200u);

        Assert.Equal(new uint[] { 2u }, levelUps);
        Assert.Equal(0.25f, progress);
    }

    static IContainer Garage()
    {
        IContainer container = Mothership();
        container.BindSelf<GuiScreenController>();
        container.BindSelf<IRewardsPresenter>();
        container.BindSelf<PremiumTimer>();
        return container;
    }

    [Fact]
    public void TheRewardsOfTheLastBattleOpenInTheGarage()
    {
        UserStore user = Start();
        string player = PlayerIOSession.GetInstance().GetUserId();
        user.Set(ProgressionServices.LastResults, new object[]
        {
            (int)ResultType.Win, 120u, 10u, 20u, 30u, 40u, 50u, 60u, 70u, 80u, 90u, 100u, 1.5f, false, true,
            1, player, "tier", 5u, (int)GameModeType.Normal, 100u, 150u, 10u, 15u
        });
        IContainer container = Garage();
        GuiScreenController screens = container.Build<GuiScreenController>();
        IRewardsPresenter presenter = container.Build<IRewardsPresenter>();
        screens.AddScreens(new ComponentBase3[] { presenter });
        LevelRewardsWidget widget = View<LevelRewardsWidget>();
        widget.gameObject.AddComponent<Animation>();
        container.Inject(widget);
        EngineHost.Frame();

        presenter.rju();
        RunUntil(presenter.rjt);
        presenter.rjv();

        Assert.Equal(GuiScreens.LevelRewards, screens.GetCurrentScreen());
        Assert.True(presenter.IsOpen());
        Assert.True(widget.VictoryLabel.gameObject.activeSelf);
        Assert.False(widget.DefeatLabel.gameObject.activeSelf);
        Assert.Equal("50", widget.KillValue.text);
        Assert.Equal("tier", widget.CurrentTierLabel1.text);
        Assert.Null(user.Get<object[]>(ProgressionServices.LastResults, null));
    }

    [Fact]
    public void WithNoRewardsToShowTheGarageOpensNoRewardsScreen()
    {
        Start();
        IContainer container = Garage();
        GuiScreenController screens = container.Build<GuiScreenController>();
        IRewardsPresenter presenter = container.Build<IRewardsPresenter>();
        screens.AddScreens(new ComponentBase3[] { presenter });
        LevelRewardsWidget widget = View<LevelRewardsWidget>();
        widget.gameObject.AddComponent<Animation>();
        container.Inject(widget);
        EngineHost.Frame();

        presenter.rju();
        RunUntil(presenter.rjt);
        presenter.rjv();

        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
        Assert.False(presenter.IsOpen());
        Assert.False(widget.gameObject.activeSelf);
    }

    static PlayerStatsController StatsScreen(out Mothership.PlayerStatsScreen view, out GuiScreenController screens)
    {
        IContainer container = Mothership();
        container.BindSelf<GuiScreenController>();
        container.BindSelf<PlayerStatsController>();
        screens = container.Build<GuiScreenController>();
        PlayerStatsController controller = container.Build<PlayerStatsController>();
        screens.AddScreens(new ComponentBase3[] { controller });
        view = View<Mothership.PlayerStatsScreen>();
        container.Inject(view);
        return controller;
    }

    [Fact]
    public void ThePlayerStatsScreenShowsTheStatsTheServerKeeps()
    {
        UserStore user = Start();
        user.Table<string, string[]>(PlayerServices.PlayerStats)[StringResolver.ResolveString(85276171)] = new[] { "12", "killer" };
        user.Table<string, string[]>(PlayerServices.PlayerStats)[StringResolver.ResolveString(85276377)] = new[] { "3400", "best" };
        Mothership.PlayerStatsScreen view;
        GuiScreenController screens;
        PlayerStatsController controller = StatsScreen(out view, out screens);

        screens.RequestGuiInputChange(GuiScreens.PlayerStatsScreen, GuiInputType.Show);
        RunUntil(controller.IsDataLoaded);

        Assert.Equal(GuiScreens.PlayerStatsScreen, screens.GetCurrentScreen());
        Assert.True(view.IsActive());
        Assert.Equal("12", view.killCountLabel.text);
        Assert.Equal("killer", view.killSpecsLabel.text);
        Assert.Equal("3400", view.bestScoreLabel.text);
        Assert.Equal("best", view.bestScoreSpecsLabel.text);
    }

    [Fact]
    public void WithNoStatsYetTheStatsScreenOpensAndLeavesItsFiguresEmpty()
    {
        Start();
        Mothership.PlayerStatsScreen view;
        GuiScreenController screens;
        PlayerStatsController controller = StatsScreen(out view, out screens);

        screens.RequestGuiInputChange(GuiScreens.PlayerStatsScreen, GuiInputType.Show);
        RunUntil(controller.IsDataLoaded);

        Assert.True(view.IsActive());
        Assert.True(string.IsNullOrEmpty(view.killCountLabel.text));
        Assert.True(string.IsNullOrEmpty(view.bestScoreLabel.text));
    }

    [Fact]
    public void TheLeagueScreenOpensWithTheLeagueBattleParameters()
    {
        Start();
        IContainer container = Mothership();
        container.BindSelf<GuiScreenController>();
        container.BindSelf<ConfigStore>();
        GuiScreenController screens = container.Build<GuiScreenController>();
        ConfigStore league = container.Build<ConfigStore>();
        screens.AddScreens(new ComponentBase3[] { league });
        Mothership.LeagueScreen view = View<Mothership.LeagueScreen>();
        container.Inject(view);
        Assert.False(view.IsActive());

        screens.RequestGuiInputChange(GuiScreens.LeagueScreen, GuiInputType.Show);
        RunUntil(() => SessionState2.leagueBattleParameter0 != null);

        Assert.Equal(GuiScreens.LeagueScreen, screens.GetCurrentScreen());
        Assert.True(view.IsActive());
        screens.RequestGuiInputChange(GuiScreens.None, GuiInputType.Hide);
        Assert.False(view.IsActive());
    }
}
