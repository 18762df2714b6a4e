/*
 * The progression jobs, each through the mothership scene as the engine plays it after the login:
 * the player's level and experience with the level-up screen, the rewards of the last battle
 * shown in the garage, the player stats screen and the league screen. The
 * player's data is what the PlayerIO server stand-in keeps; the player acts through the scene's
 * buttons and keys. Then the rules the jobs rest on: a level-up across two levels, no rewards to
 * show, stats with none yet.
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
       task runner no longer quitting, the cube list loaded as the loading sequence does, and the
       logged-in player's saved data, emptied. */
    internal static UserStore Start()
    {
        EngineHost.Reset();
        MainThreadCaller.Init();
        typeof(Svelto.Tasks.RunnerBehaviour).GetField("_isQuitting", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        SessionState2.LevelTable = null;
        SessionState2.tierDurations = null;
        SessionState2.GarageSlots = new System.Collections.Generic.Dictionary<uint, GarageSlotData>();
        SessionState2.leagueBattleParameter0 = null;
        SessionState2.leagueBattleParameter1 = null;
        LevelTable(new uint[] { 0u, 1000u });
        typeof(GameServiceProxy).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(GameServerConnection).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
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
        SessionState2.CachedCubeList = null;
        CubeTypeRequest cubeList = new OnlineServiceRequestFactory().Create<CubeTypeRequest>();
        cubeList.Execute();
        RunUntil(() => cubeList.isDone);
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
        container.Bind<IServiceRequestFactory>().AsSingle<OnlineServiceRequestFactory>();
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

    /* The levels the game data serves (the RP each starts at and its CPU power): by default four. */
    internal static void LevelTable(params uint[][] levels)
    {
        GameDataServices.LevelTable.Clear();
        GameDataServices.LevelTable.AddRange(levels.Length > 0 ? levels : new uint[][] { new uint[] { 0u, 10u }, new uint[] { 100u, 20u }, new uint[] { 200u, 30u }, new uint[] { 400u, 40u } });
    }

    [Fact]
    public void TheGarageShowsTheSavedLevelAndHowFarTheNextLevelIs()
    {
        UserStore user = MothershipTests.Start("Rover");
        user.Set(PlayerServices.Level, 2u);
        user.Set(PlayerServices.TotalRp, 250u);
        MothershipContext context;
        IContainer container = MothershipTests.LoadMothership(out context);

        float progress = -1f;
        container.Build<IPlayerLevelAdvancementController>().OnPlayerLevelProgressLoaded(value => progress = value);

        Assert.Equal("2", MothershipTests.View<HUDPlayerLevelUpdater>(context).playerLevelValueLabel.text);
        Assert.Equal(0.25f, progress);
    }

    [Fact]
    public void ALevelUpTheServerReportsOpensTheLevelUpScreenWithTheNewLevelAndCpu()
    {
        UserStore user = MothershipTests.Start("Rover");
        user.Set(PlayerServices.Level, 1u);
        user.Set(ProgressionServices.PendingLevelUp, new object[] { 2u, 250u, 30u });
        MothershipContext context;
        Func<bool> started;
        IContainer container = MothershipTests.LoadScene(out context, out started);
        GuiScreenController screens = container.Build<GuiScreenController>();
        LevelUpPresenter presenter = container.Build<LevelUpPresenter>();
        Mothership.LevelUpMothershipWidget widget = MothershipTests.View<Mothership.LevelUpMothershipWidget>(context);
        RunUntil(presenter.IsWidgetActive);

        Assert.Equal(GuiScreens.LevelUpScreen, screens.GetCurrentScreen());
        Assert.Equal("2", widget.levelLabel.text);
        Assert.Equal("30", widget.cpuLabel.text);
        Assert.Equal("2", MothershipTests.View<HUDPlayerLevelUpdater>(context).playerLevelValueLabel.text);
        Assert.Null(user.Get<object[]>(ProgressionServices.PendingLevelUp, null));

        screens.OnKeyPressed(false);
        RunUntil(started);
        Assert.False(widget.IsActive());
    }

    [Fact]
    public void ExperienceWorthTwoLevelsRaisesTheLevelByTwoInOneStep()
    {
        UserStore user = MothershipTests.Start("Rover");
        user.Set(PlayerServices.TotalRp, 50u);
        MothershipContext context;
        IContainer container = MothershipTests.LoadMothership(out context);
        IPlayerLevelAdvancementController advancement = container.Build<IPlayerLevelAdvancementController>();
        float progress = -1f;
        advancement.OnPlayerLevelProgressChanged(value => progress = value);
        System.Collections.Generic.List<uint> levelUps = new System.Collections.Generic.List<uint>();
        container.Build<IPlayerLevel>().OnPlayerLevelChangedAfterLoading(levelUps.Add);

        advancement.UpdatePlayerXP(200u);

        Assert.Equal(new uint[] { 2u }, levelUps);
        Assert.Equal(0.25f, progress);
    }

    [Fact]
    public void TheRewardsOfTheLastBattleOpenInTheGarage()
    {
        UserStore user = MothershipTests.Start("Rover");
        string player = PlayerIOSession.GetInstance().GetUserId();
        user.Set(ProgressionServices.LastResults, new object[]
        {
            (int)ResultType.Win, 120u, 10u, 20u, 30u, 40u, 50u, 60u, 70u, 80u, 90u, 100u, 1.5f, false, true,
            1, player, "tier", 5u, (int)GameModeType.Normal, 100u, 150u, 10u, 15u
        });
        MothershipContext context;
        Func<bool> started;
        IContainer container = MothershipTests.LoadScene(out context, out started);
        GuiScreenController screens = container.Build<GuiScreenController>();
        IRewardsPresenter presenter = container.Build<IRewardsPresenter>();
        LevelRewardsWidget widget = MothershipTests.View<LevelRewardsWidget>(context);
        RunUntil(presenter.IsOpen);

        Assert.Equal(GuiScreens.LevelRewards, screens.GetCurrentScreen());
        Assert.True(widget.VictoryLabel.gameObject.activeSelf);
        Assert.False(widget.DefeatLabel.gameObject.activeSelf);
        Assert.Equal("50", widget.KillValue.text);
        Assert.Equal("tier", widget.CurrentTierLabel1.text);
        Assert.Null(user.Get<object[]>(ProgressionServices.LastResults, null));

        screens.OnKeyPressed(false);
        RunUntil(started);
        Assert.False(presenter.IsOpen());
    }

    [Fact]
    public void WithNoRewardsToShowTheGarageOpensNoRewardsScreen()
    {
        MothershipTests.Start("Rover");
        MothershipContext context;
        IContainer container = MothershipTests.LoadMothership(out context);

        Assert.Equal(GuiScreens.None, container.Build<GuiScreenController>().GetCurrentScreen());
        Assert.False(container.Build<IRewardsPresenter>().IsOpen());
        Assert.False(MothershipTests.View<LevelRewardsWidget>(context).gameObject.activeSelf);
    }

    [Fact]
    public void ThePlayerStatsScreenShowsTheStatsTheServerKeeps()
    {
        UserStore user = MothershipTests.Start("Rover");
        user.Table<string, string[]>(PlayerServices.PlayerStats)[StringResolver.ResolveString(85276171)] = new[] { "12", "killer" };
        user.Table<string, string[]>(PlayerServices.PlayerStats)[StringResolver.ResolveString(85276377)] = new[] { "3400", "best" };
        MothershipContext context;
        IContainer container = MothershipTests.LoadMothership(out context);
        Mothership.PlayerStatsScreen view = MothershipTests.View<Mothership.PlayerStatsScreen>(context);

        MothershipTests.Click(context, GuiScreens.PlayerStatsScreen);
        RunUntil(container.Build<PlayerStatsController>().IsDataLoaded);

        Assert.Equal(GuiScreens.PlayerStatsScreen, container.Build<GuiScreenController>().GetCurrentScreen());
        Assert.True(view.IsActive());
        Assert.Equal("12", view.killCountLabel.text);
        Assert.Equal("killer", view.killSpecsLabel.text);
        Assert.Equal("3400", view.bestScoreLabel.text);
        Assert.Equal("best", view.bestScoreSpecsLabel.text);
    }

    [Fact]
    public void WithNoStatsYetTheStatsScreenOpensAndLeavesItsFiguresEmpty()
    {
        MothershipTests.Start("Rover");
        MothershipContext context;
        IContainer container = MothershipTests.LoadMothership(out context);
        Mothership.PlayerStatsScreen view = MothershipTests.View<Mothership.PlayerStatsScreen>(context);

        MothershipTests.Click(context, GuiScreens.PlayerStatsScreen);
        RunUntil(container.Build<PlayerStatsController>().IsDataLoaded);

        Assert.True(view.IsActive());
        Assert.True(string.IsNullOrEmpty(view.killCountLabel.text));
        Assert.True(string.IsNullOrEmpty(view.bestScoreLabel.text));
    }

    [Fact]
    public void TheLeagueScreenOpensWithTheLeagueBattleParameters()
    {
        MothershipTests.Start("Rover");
        MothershipContext context;
        IContainer container = MothershipTests.LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        Mothership.LeagueScreen view = MothershipTests.View<Mothership.LeagueScreen>(context);
        Assert.False(view.IsActive());

        MothershipTests.Click(context, GuiScreens.LeagueScreen);
        RunUntil(() => SessionState2.leagueBattleParameter0 != null);

        Assert.Equal(GuiScreens.LeagueScreen, screens.GetCurrentScreen());
        Assert.True(view.IsActive());
        screens.OnKeyPressed(true);
        Assert.False(view.IsActive());
    }
}
