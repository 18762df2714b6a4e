/*
 * The battle scenes' ways out, each through its battle scene as AppFlags loads it: a lost battle
 * plays its defeat and shows the scoreboard; a connection the game server refuses or drops
 * shows its error dialogue; the Pit's pause menu opens on Esc once its countdown is over,
 * and test mode's pause menu leaves for the mothership once the quit is confirmed;
 * both teams' bases and their capture show in a Normal battle, and its lobby names the
 * player.
 */
using System;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class BattleScenesTests : IDisposable
{
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    /* The open error dialogue's OK button, clicked: back to the mothership. */
    static void ClickErrorDialogueOk()
    {
        ProgressionTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<GenericErrorDialogue>() != null);
        GenericErrorDialogue dialogue = UnityEngine.Object.FindObjectOfType<GenericErrorDialogue>();
        Assert.True(dialogue.isOpen);
        UICamera.Notify(dialogue.transform.Find("OkButton").gameObject, "OnClick", null);
        ProgressionTests.RunUntil(() => EngineHost.LoadedScene == LoadingSequence.LevelSceneName);
    }

    /* The battle of a game mode joined with the saved robot in play: its container. */
    static IContainer Join(GameModeType mode)
    {
        BattleTests.StartWithRobot();
        int machine;
        return BattleTests.JoinBattle(mode, out machine);
    }

    static void PressEscape()
    {
        Input.SetKey(KeyCode.Escape, true);
        EngineHost.Frame();
        Input.SetKey(KeyCode.Escape, false);
        EngineHost.Frame();
    }

    /* The pause menu's quit, confirmed: back to the mothership. */
    static void QuitFromThePauseMenu(PauseMenuWidgetSimulation pauseMenu)
    {
        PauseMenuTests.Click("Quit");
        Assert.True(pauseMenu.confirmQuitDialog.activeSelf);
        PauseMenuTests.Click("ConfirmQuit/Confirm");
        ProgressionTests.RunUntil(() => EngineHost.LoadedScene == LoadingSequence.LevelSceneName);
    }

    /* The game server ends the battle with the player's team the loser: the defeat plays, the
       scoreboard shows, and its OK button leads back to the mothership. */
    [Fact]
    public void ALostBattleShowsTheScoreboardAndItsOkLeadsBackToTheMothership()
    {
        IContainer container = Join(GameModeType.Normal);
        BattleStatsPlayerLayout scoreboard = BattleTests.View<BattleStatsPlayerLayout>();

        GameServer.EndBattle(false);
        ProgressionTests.RunUntil(() => scoreboard.okButton.activeInHierarchy);

        Assert.Equal(Simulation.GameStateResult.Lost.ToString(), container.Build<GameStateHolder>().GetResultName());
        UICamera.Notify(scoreboard.okButton, "OnClick", null);
        ProgressionTests.RunUntil(() => EngineHost.LoadedScene == LoadingSequence.LevelSceneName);
    }

    /* The game server is down: once the ping to it times out, the connection's error dialogue
       shows, and its OK leads back to the mothership. */
    [Fact]
    public void ARefusedConnectionShowsItsDialogueWhoseOkLeadsBackToTheMothership()
    {
        BattleTests.StartWithRobot();
        GameServer.Accepting = false;
        BattleTests.LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());

        ClickErrorDialogueOk();
        Assert.False(GameServer.ClientConnected);
    }

    /* The connection breaks in the battle: the disconnection dialogue shows, with the keys held
       back, and its OK leads back to the mothership. */
    [Fact]
    public void ADroppedConnectionShowsItsDialogueWhoseOkLeadsBackToTheMothership()
    {
        IContainer container = Join(GameModeType.Normal);

        GameServer.DropConnection();
        EngineHost.RunFrames(2);

        Assert.Equal(ShortCutMode.NoKeyboardInputAllowed, container.Build<GuiScreenController>().GetShortCutMode());
        ClickErrorDialogueOk();
    }

    /* The Pit's countdown to the start runs out; then Esc opens the Pit's pause menu, whose quit,
       once confirmed, flushes the battle's bonuses and leads back to the mothership. */
    [Fact]
    public void ThePitsPauseMenuOpensOnEscOnceItsCountdownIsOverAndLeavesTheBattle()
    {
        IContainer container = Join(GameModeType.Pit);
        PauseMenuWidgetSimulation pauseMenu = BattleTests.View<PauseMenuWidgetSimulation>();
        ProgressionTests.RunUntil(container.Build<LobbyStartTimer>().IsClosed);

        PressEscape();

        Assert.True(pauseMenu.IsActive());
        Assert.Equal(PauseMenuWidgetSimulation.MenuType.PitMode, pauseMenu.menuType);
        QuitFromThePauseMenu(pauseMenu);
        Assert.Contains(NetworkEvent.BonusFlushRequest, GameServer.Received);
    }

    /* In test mode Esc opens its pause menu, whose quit, once confirmed, leads back to the
       mothership. */
    [Fact]
    public void TestModesPauseMenuLeavesForTheMothershipOnceTheQuitIsConfirmed()
    {
        IContainer container;
        PauseMenuTests.TestModeRobot(out container);
        PauseMenuWidgetSimulation pauseMenu = BattleTests.View<PauseMenuWidgetSimulation>();

        PressEscape();

        Assert.Equal(PauseMenuWidgetSimulation.MenuType.TestMode, pauseMenu.menuType);
        QuitFromThePauseMenu(pauseMenu);
    }

    /* A Normal battle: the game server answers the request for the team bases with both teams'
       bases, which stand where it placed them; the enemy base's capture fills the other team's
       bar. */
    [Fact]
    public void BothTeamsBasesStandWhereTheServerPutsThemAndTheirCaptureShows()
    {
        Join(GameModeType.Normal);
        TeamBaseStatsView bars = BattleTests.View<TeamBaseStatsView>();

        Rigidbody[] bases = Array.FindAll(UnityEngine.Object.FindObjectsOfType<Rigidbody>(), body => body.name == TargetType.TeamBase.ToString());
        Assert.Equal(2, bases.Length);
        for (int team = 0; team < 2; team++)
        {
            Assert.Contains(bases, body => Vector3.Distance(body.position, GameServer.TeamBases[team]) < 1f);
        }
        GameServer.Send(NetworkEvent.TeamBaseState, new MachineRotationMessage(1, 0.7f, 0f).Serialize());
        EngineHost.RunFrames(2);

        Assert.Equal(0.7f, bars.otherTeamBar.fillAmount, 2);
    }

    /* The lobby of a Normal battle puts the player in a slot of the player's team under the
       player's name. */
    [Fact]
    public void TheLobbyShowsThePlayerInASlotUnderThePlayersName()
    {
        BattleTests.StartWithRobot();
        BattleTests.LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());
        LobbyPlayerListView lobby = UnityEngine.Object.FindObjectOfType<LobbyPlayerListView>();

        ProgressionTests.RunUntil(lobby.IsOpen);

        Assert.Equal(PlayerIOSession.GetInstance().GetUserId(), Assert.Single(lobby.myTeam.slots).shownName);
    }
}
