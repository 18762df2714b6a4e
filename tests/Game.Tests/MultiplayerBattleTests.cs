/*
 * A multiplayer battle past its lobby, through its scene as the host enters it once
 * the mothership has put the player's saved robot in the match, the player's keys given through
 * the engine's input: the held keys drive the robot once the lobby has closed; another player the
 * game server puts in the match shows and moves by its snapshots; a destroyed robot comes back
 * where the game server says once its wait is over; another player's shot the server passes on
 * plays on that player's weapon.
 */
using System;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class MultiplayerBattleTests : IDisposable
{
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    /* The forward key, held through the lobby's countdown, drives nothing until the lobby closes;
       then the robot's controls read it and the input goes to the game server. */
    [Fact]
    public void TheHeldForwardKeyDrivesTheRobotOnceTheLobbyHasClosed()
    {
        BattleTests.StartWithRobot();
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        MachineInputWrapper controls = container.Build<BodyLookup>().GetRigidbody(TargetType.Player, machine).GetComponent<MachineInputWrapper>();
        LobbyStartTimer lobby = container.Build<LobbyStartTimer>();
        Input.SetKey(KeyCode.W, true);
        EngineHost.RunFrames(2);
        Assert.Equal(0f, controls.forwardAxis);

        ProgressionTests.RunUntil(lobby.IsClosed);
        EngineHost.RunFrames(2);

        Assert.Equal(1f, controls.forwardAxis);
        Assert.Contains(NetworkEvent.OnPlayerInputChanged, GameServer.Received);
    }

    /* The game server destroys the player's robot: told of it, the server sets a two-second wait
       and frees a point 40 m off; the robot stays out of play for the wait, then stands there. */
    [Fact]
    public void ADestroyedRobotComesBackAtTheServersPointAfterTheWait()
    {
        BattleTests.StartWithRobot();
        GameServer.RespawnWaitSeconds = 2;
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        GameServer.SpawnPoint = new Vector3(40f, 0f, 0f);

        SpectateAndBonusTests.DestroyRobot(container, GameServer.PlayerId);
        float destroyed = Time.time;
        Assert.False(inPlay.IsAlive(TargetType.Player, GameServer.PlayerId));
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, GameServer.PlayerId));
        EngineHost.RunFrames(5);

        Assert.True(Time.time - destroyed >= 2f);
        Vector3 position = container.Build<BodyLookup>().GetRigidbody(TargetType.Player, machine).position;
        Assert.True(Vector3.Distance(new Vector3(position.x, 0f, position.z), GameServer.SpawnPoint) < 5f, position.ToString());
    }

    /* An enemy whose robot carries a laser cannon is put in the match; the game server passes on
       a shot of that cannon that hit nothing: the enemy's cannon shows its muzzle flash. */
    [Fact]
    public void AnotherPlayersMissedShotPlaysOnItsLaserCannon()
    {
        BattleTests.StartWithRobot();
        AwarenessAndBonusTests.OtherPlayer("Foe", 1, 2295832803u);
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        int enemy = GameServer.PlayerId + 1;
        ProgressionTests.RunUntil(() => container.Build<ITargetRegistry>().IsAlive(TargetType.Player, enemy));
        int enemyMachine = container.Build<TargetIndexTable>().GetExtra(TargetType.Player, enemy);
        InstantProjectileWeapon laser = container.Build<BodyLookup>().GetRigidbody(TargetType.Player, enemyMachine).GetComponentInChildren<InstantProjectileWeapon>();
        Assert.Null(laser.GetComponentInChildren<ParticleSystem>());

        GameServer.Send(NetworkEvent.FireMiss, new TargetPacket(enemyMachine, new Byte3(1, 0, 2), new Vector3(0f, 0f, -20f), false, false, 100f, TargetType.Player).Serialize());
        EngineHost.RunFrames(2);

        Assert.NotNull(laser.GetComponentInChildren<ParticleSystem>());
    }
}
