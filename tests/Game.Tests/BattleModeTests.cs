/*
 * The game modes: choosing a mode and queuing for its battle from the mothership, from the
 * fight button's dialogue through the battle countdown to the battle scene's load; the Pit,
 * whose scene starts its connection without a team lobby and runs its own HUD and rules; the
 * practice battle against the AI, whose AI robots spawn and act. Then the rule the modes
 * rest on: a mode that isn't available says why and starts nothing.
 */
using System;
using System.Reflection;
using GameServers;
using Mothership;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class BattleModeTests : IDisposable
{
    /* Nothing of a battle outlives the test: no reply on its way, no scene, no connection, no
       world switch, no cached arena requirement. */
    public void Dispose()
    {
        BattleTests.LeaveBattle();
        SessionState2.arenaRequirement = null;
    }

    const uint PilotSeat = 2295832801u;
    const uint LaserCannon = 2295832803u;

    /* A robot of a pilot seat with a laser cannon on its right. */
    static MachineModel Robot()
    {
        MachineModel model = new MachineModel();
        model.GetCubes().Add(Cube(PilotSeat, 1));
        model.GetCubes().Add(Cube(LaserCannon, 2));
        return model;
    }

    static CubeInfo Cube(uint type, byte x)
    {
        CubeInfo cube = new CubeInfo();
        cube.typeId = type;
        cube.gridLocation = new Byte3(x, 0, 1);
        return cube;
    }

    /* The player logged in with the robot saved in the garage's slot (its cubes in the inventory),
       and the mothership up. */
    static IContainer Mothership(out MothershipContext context)
    {
        UserStore user = MothershipTests.Start("Rover");
        SessionState2.arenaRequirement = null;
        GameServer.Reset();
        user.Table<uint, uint>(PlayerServices.Inventory)[PilotSeat] = 1u;
        user.Table<uint, uint>(PlayerServices.Inventory)[LaserCannon] = 1u;
        user.Table<uint, byte[]>("machines")[0u] = Robot().GetCompresesdRobotData();
        return MothershipTests.LoadMothership(out context);
    }

    /* The fight button opens the dialogue with the modes the player may play; Battle Online picked,
       the countdown runs and the battle of that mode loads. */
    [Fact]
    public void APickedModeInTheFightDialogueCountsDownAndLoadsItsBattle()
    {
        MothershipContext context;
        IContainer container = Mothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        EnterPlanetDialogue dialogue = MothershipTests.View<EnterPlanetDialogue>(context);

        MothershipTests.Click(context, GuiScreens.EnterPlanetDialogue);
        EngineHost.Frame();
        Assert.True(dialogue.IsActive());
        Assert.Equal(GameModeAvailabilityState.Enabled, dialogue.GetAvailability(GameModeType.Normal));
        Assert.Equal(GameModeAvailabilityState.Enabled, dialogue.GetAvailability(GameModeType.ClassicMode));
        Assert.Equal(GameModeAvailabilityState.Enabled, dialogue.GetAvailability(GameModeType.Pit));

        UICamera.Notify(dialogue.battleOnlineButton.gameObject, "OnClick", null);
        Assert.Equal(GuiScreens.BattleCountdown, screens.GetCurrentScreen());
        Assert.Equal(GameModeType.Normal, container.Build<GameModeService>().GetGameMode());

        ProgressionTests.RunUntil(() => EngineHost.LoadedScene == GameModeType.Normal.ToString());
        Assert.Equal(GameModeType.Normal, AppFlags.GetGameMode());
        Assert.True(AppFlags.IsMultiplayer());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<SimulationContextMultiplayer>());
    }

    /* The arena asks for a level the player hasn't reached: the dialogue shows Battle Online
       locked, picking it only says why, and no countdown starts. */
    [Fact]
    public void AModeThatIsNotAvailableSaysWhyAndStartsNoBattle()
    {
        MothershipContext context;
        MothershipTests.Start("Rover");
        SessionState2.arenaRequirement = new FloatWrapper(5f);
        IContainer container = MothershipTests.LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        EnterPlanetDialogue dialogue = MothershipTests.View<EnterPlanetDialogue>(context);

        MothershipTests.Click(context, GuiScreens.EnterPlanetDialogue);
        EngineHost.Frame();
        Assert.Equal(GameModeAvailabilityState.PlayerLevelTooLow, dialogue.GetAvailability(GameModeType.Normal));
        Assert.False(dialogue.battleOnlineButton.isEnabled);

        dialogue.OnBattleOnlineClicked();
        EngineHost.RunFrames(300);

        Assert.Equal(new GameModeAvailabilityMessages().GetMessage(GameModeAvailabilityState.PlayerLevelTooLow), dialogue.messageLabel.text);
        Assert.Equal(GuiScreens.EnterPlanetDialogue, screens.GetCurrentScreen());
        Assert.Equal(LoadingSequence.LevelSceneName, EngineHost.LoadedScene);
    }

    /* The player's robot put in the match as the mothership does before a battle, and the battle
       of that mode loaded as AppFlags loads it; its composition root's container. */
    static IContainer LoadBattle<TRoot>(GameModeType mode, string name) where TRoot : MainSimulation, new()
    {
        BattleTests.StartWithRobot(WeaponCategory.NotAWeapon, Robot());
        SessionState2.arenaRequirement = null;
        return BattleTests.LoadBattle<TRoot>(mode, name);
    }

    /* The Pit has no team lobby: once the robots are built its start connects to the game server,
       asks for a Pit spawn point and puts the robot in play; the server's leaderboard update shows
       the player first on the Pit's HUD; when the server says the player won, the Pit's own end
       keeps the result and shows the battle's results. */
    [Fact]
    public void ThePitConnectsWithoutALobbyShowsItsLeaderboardAndEndsWithItsOwnResult()
    {
        IContainer container = LoadBattle<MainSimulationMultiplayer>(GameModeType.Pit, GameModeType.Pit.ToString());
        Assert.IsType<ScreenBuildCommand>(container.Build<ICallbackSource>());

        ProgressionTests.RunUntil(() => GameServer.ClientConnected);
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, GameServer.PlayerId));
        int machine = container.Build<TargetIndexTable>().GetExtra(TargetType.Player, GameServer.PlayerId);
        Rigidbody body = container.Build<BodyLookup>().GetRigidbody(TargetType.Player, machine);
        ProgressionTests.RunUntil(() => body.gameObject.activeInHierarchy);
        Assert.Contains(NetworkEvent.RequestPitSpawnPoint, GameServer.Received);
        Assert.DoesNotContain(NetworkEvent.RequestSpawnPoint, GameServer.Received);

        GameServer.Send(NetworkEvent.PitLeaderBoardUpdate, new PitLeaderBoardData(GameServer.PlayerId, 1u, 1u, GameServer.PlayerId + 1, GameServer.PlayerId).Serialize());
        EngineHost.RunFrames(2);
        Simulation.Pit.PitModeHudView hud = UnityEngine.Object.FindObjectOfType<Simulation.Pit.PitModeHudView>();
        Assert.Equal("1", hud.localPositionLabel.text);
        Assert.Equal("1", hud.localScoreLabel.text);
        Assert.True(hud.firstPlaceNameLabel.gameObject.activeSelf);

        GameServer.EndBattle(true);
        GuiScreenController screens = container.Build<GuiScreenController>();
        ProgressionTests.RunUntil(() => screens.GetCurrentScreen() == GuiScreens.BattleStatsScreen);
        Assert.Equal(Simulation.GameStateResult.Won.ToString(), container.Build<GameStateHolder>().GetResultName());
    }

    /* The practice battle puts AI opponents in play beside the player's robot, on the other team:
       each is driven by its mind, which steers it along the level's path. */
    [Fact]
    public void ThePracticeBattleHasAIOpponentsThatDriveAlongTheLevelsPath()
    {
        IContainer container = LoadBattle<MainSimulationSinglePlayerAI>(GameModeType.PraticeMode, SceneTable.PracticeScene);
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        TargetAssignments teams = container.Build<TargetAssignments>();
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, 0));
        ProgressionTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Simulation.AIMind>().Length > 0);
        Simulation.AIMind[] minds = UnityEngine.Object.FindObjectsOfType<Simulation.AIMind>();
        ProgressionTests.RunUntil(() => Array.TrueForAll(minds, mind => inPlay.IsAlive(TargetType.Player, mind.aiIndex)));
        EngineHost.RunFrames(5);

        foreach (Simulation.AIMind mind in minds)
        {
            Assert.NotEqual(teams.GetTargetSlot(TargetType.Player, 0), teams.GetTargetSlot(TargetType.Player, mind.aiIndex));
            Assert.True(mind.gameObject.activeInHierarchy);
            Assert.NotNull(mind.nextPathNode);
            Assert.Equal(1f, mind.GetComponent<AIInputWrapper>().forwardAxis);
        }
    }
}
