/*
 * Spectating in a multiplayer battle, through its scene as AppFlags loads it once the
 * mothership has put the player's saved robot in the match: the game server destroys the player's
 * robot, and the main camera's team camera looks at the wreck, then follows a teammate; spectating
 * ends when the robot is placed again. The bonuses the game server grants the player show on
 * the battle HUD's bonus line, counted by kind.
 */
using System;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class SpectateAndBonusTests : IDisposable
{
    /* As BattleTests leaves a battle: no reply on its way, no scene, connection or world switch. */
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    /* A multiplayer battle in whose match the game server puts a teammate and brings the
       teammate in 30 m away, with the player's robot and the teammate's in play: the container of
       its composition root. */
    static IContainer BattleWithTeammate(out int player, out int mate)
    {
        BattleTests.StartWithRobot();
        AwarenessAndBonusTests.OtherPlayer("Mate", 0, CubeTypeID.StandardCubeID);
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        int teammate = mate = (player = GameServer.PlayerId) + 1;
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, teammate));
        return container;
    }

    /* The game server confirms the player's pilot seat destroyed (and with it the robot). */
    internal static void DestroyRobot(IContainer container, int player)
    {
        int machine = container.Build<TargetIndexTable>().GetExtra(TargetType.Player, player);
        CubeData pilot = container.Build<CameraProbe>().GetStorage(TargetType.Player, machine).GetCube(new Byte3(1, 0, 1)).GetData();
        GameServer.Send(NetworkEvent.DestroyCube, DamageAndObjectivesTests.Shot(machine, pilot.gridPosition, pilot.health, true));
        EngineHost.RunFrames(2);
    }

    /* The server destroys the player's robot: the machine leaves play, the server is told,
       the spectator hint shows, and the main camera's team camera, off until then, looks at the wreck and then follows the
       teammate. */
    [Fact]
    public void WhenThePlayersRobotIsDestroyedTheCameraFollowsATeammate()
    {
        int player, mate;
        IContainer container = BattleWithTeammate(out player, out mate);
        Transform mateMachine = container.Build<TargetTransformRegistry>().Get(TargetType.Player, container.Build<TargetIndexTable>().GetExtra(TargetType.Player, mate));
        Simulation.SimulationTeamCamera spectator = BattleTests.View<Simulation.SimulationTeamCamera>();
        Assert.False(spectator.enabled);

        DestroyRobot(container, player);

        Assert.False(container.Build<ITargetRegistry>().IsAlive(TargetType.Player, player));
        Assert.Contains(NetworkEvent.MachineDestroyed, GameServer.Received);
        Assert.True(spectator.enabled);
        Assert.True(BattleTests.View<Simulation.SpectatorHintView>().gameObject.activeSelf);
        Vector3 aim = mateMachine.position + Vector3.up * spectator.pivotHeight;
        ProgressionTests.RunUntil(() => Mathf.Abs(Vector3.Distance(spectator.transform.position, aim) - spectator.distance) < 0.01f);
        Assert.True(Vector3.Angle(spectator.transform.forward, aim - spectator.transform.position) < 1f);
    }

    /* Spectating ends when the robot is placed again: the server frees a respawn point for the
       player, the machine is back in play and the team camera and the hint are off, the main camera following
       the player's robot again. */
    [Fact]
    public void SpectatingEndsWhenTheRobotIsPlacedAgain()
    {
        int player, mate;
        IContainer container = BattleWithTeammate(out player, out mate);
        Simulation.SimulationTeamCamera spectator = BattleTests.View<Simulation.SimulationTeamCamera>();
        DestroyRobot(container, player);
        Assert.True(spectator.enabled);

        GameServer.Send(NetworkEvent.FreeRespawnPoint, new MachineTransformMessage(new Vector3(-40f, 0f, 0f), Quaternion.identity, player).Serialize());
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, player));
        EngineHost.RunFrames(5);

        Assert.False(spectator.enabled);
        Assert.False(BattleTests.View<Simulation.SpectatorHintView>().gameObject.activeSelf);
        Assert.True(spectator.transform.position.x < -30f, spectator.transform.position.ToString());
    }

    /* In a normal battle the game server confirms the player spotted an enemy first: the
       HUD's bonus line, hidden until then, shows the first-spotting bonus; a first radar detection
       the server then confirms is a bonus of the same kind, and the line counts two. */
    [Fact]
    public void ABonusTheGameServerGrantsShowsOnTheHudCountedByKind()
    {
        BattleTests.StartWithRobot();
        IContainer container = BattleTests.LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());
        ProgressionTests.RunUntil(() => GameServer.ClientConnected);
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, GameServer.PlayerId));
        Simulation.BonusHudView bonus = BattleTests.View<Simulation.BonusHudView>();
        Assert.False(bonus.gameObject.activeSelf);

        GameServer.Send(NetworkEvent.ConfirmFirstSpotting, new StatusMessage(GameServer.PlayerId + 1).Serialize());
        EngineHost.RunFrames(2);

        Assert.True(bonus.gameObject.activeSelf);
        Assert.Equal(ModifierType.BuildRequest + " 1", bonus.bonusLabel.text);

        GameServer.Send(NetworkEvent.ConfirmFirstRadarDetection, new StatusMessage(GameServer.PlayerId + 2).Serialize());
        EngineHost.RunFrames(2);

        Assert.Equal(ModifierType.BuildRequest + " 2", bonus.bonusLabel.text);
    }
}
