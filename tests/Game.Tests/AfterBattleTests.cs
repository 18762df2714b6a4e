/*
 * After a battle, back in the mothership: the score the game server awarded
 * in a won multiplayer battle comes back as the rewards screen, a level-up, the player's stats and
 * the end of the first-battle welcome; the boot ends when the player waits before dismissing the
 * rewards; and the welcome screen of a player whose robot has no cubes, played and then closed,
 * comes back once instead of looping.
 */
using System;
using ABTesting;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class AfterBattleTests : IDisposable
{
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    /* The player in the first-battle test, in a multiplayer battle in which the game server awards
       him 250 points for two kills and then ends it won; the scoreboard's OK button takes him back
       to the mothership, whose container this is. The game data has its four levels. */
    static IContainer WonBattle(out MothershipContext context, out Func<bool> started)
    {
        BattleTests.StartWithRobot();
        ProgressionTests.LevelTable();
        ABTestHelper.SetTestInfo(new TestInfo { ActiveTestName = StringResolver.ResolveString(85274050), TestGroup = 0 });
        int machine;
        BattleTests.JoinBattle(GameModeType.Normal, out machine);
        BattleStatsPlayerLayout scoreboard = BattleTests.View<BattleStatsPlayerLayout>();
        GameServer.Send(NetworkEvent.UpdateGameStats, new ScoreEvent(GameServer.PlayerId, InGameStatId.Kill, 2u, 250u).Serialize());
        GameServer.EndBattle(true);
        ProgressionTests.RunUntil(() => scoreboard.okButton.activeInHierarchy);
        UICamera.Notify(scoreboard.okButton, "OnClick", null);
        ProgressionTests.RunUntil(() => EngineHost.LoadedScene == LoadingSequence.LevelSceneName);
        return MothershipTests.Loaded(out context, out started);
    }

    static void PressKey()
    {
        Input.SetKey(KeyCode.Space, true);
        EngineHost.Frame();
        Input.SetKey(KeyCode.Space, false);
        EngineHost.Frame();
    }

    [Fact]
    public void WhatTheBattleAwardedShowsAsRewardsLevelUpAndStatsAndEndsTheWelcome()
    {
        MothershipContext context;
        Func<bool> started;
        IContainer container = WonBattle(out context, out started);
        LevelRewardsWidget rewards = MothershipTests.View<LevelRewardsWidget>(context);
        ProgressionTests.RunUntil(container.Build<IRewardsPresenter>().IsOpen);
        Assert.True(rewards.VictoryLabel.gameObject.activeSelf);
        Assert.Equal("250", rewards.KillValue.text);

        PressKey();
        ProgressionTests.RunUntil(container.Build<LevelUpPresenter>().IsWidgetActive);
        Assert.Equal("2", MothershipTests.View<Mothership.LevelUpMothershipWidget>(context).levelLabel.text);
        PressKey();
        ProgressionTests.RunUntil(started);
        EngineHost.RunFrames(5);
        Assert.Equal("2", MothershipTests.View<HUDPlayerLevelUpdater>(context).playerLevelValueLabel.text);
        Assert.False(MothershipTests.View<Mothership.WelcomeScreen>(context).IsReady());

        MothershipTests.Click(context, GuiScreens.PlayerStatsScreen);
        ProgressionTests.RunUntil(container.Build<PlayerStatsController>().IsDataLoaded);
        Mothership.PlayerStatsScreen stats = MothershipTests.View<Mothership.PlayerStatsScreen>(context);
        Assert.Equal("2", stats.killCountLabel.text);
        Assert.Equal("250", stats.bestScoreLabel.text);
    }

    [Fact]
    public void TheBootEndsWhenThePlayerWaitsBeforeDismissingTheRewards()
    {
        MothershipContext context;
        Func<bool> started;
        IContainer container = WonBattle(out context, out started);
        ProgressionTests.RunUntil(container.Build<IRewardsPresenter>().IsOpen);
        EngineHost.RunFrames(60);

        PressKey();

        ProgressionTests.RunUntil(container.Build<LevelUpPresenter>().IsWidgetActive);
        PressKey();
        ProgressionTests.RunUntil(started);
    }

    [Fact]
    public void TheWelcomeScreenPlayedAndClosedWithARobotWithoutCubesComesBackOnce()
    {
        MothershipTests.Start("Rover");
        ABTestHelper.SetTestInfo(new TestInfo { ActiveTestName = StringResolver.ResolveString(85274050), TestGroup = 0 });
        MothershipContext context;
        IContainer container = MothershipTests.LoadMothership(out context);
        Mothership.WelcomeScreen welcome = MothershipTests.View<Mothership.WelcomeScreen>(context);
        ProgressionTests.RunUntil(welcome.IsReady);

        UICamera.Notify(welcome.transform.Find("PlayButton").gameObject, "OnClick", null);
        UICamera.Notify(welcome.transform.Find("CloseButton").gameObject, "OnClick", null);

        Assert.Equal(GuiScreens.WelcomeScreen, container.Build<GuiScreenController>().GetCurrentScreen());
        Assert.True(welcome.IsReady());
    }
}
