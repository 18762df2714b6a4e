/*
 * A multiplayer battle past its lobby (J31-J33, J36), through its scene as the host enters it once
 * the mothership has put the player's saved robot in the match, the player's keys given through
 * the engine's input: the held keys drive the robot once the lobby has closed.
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
        MachineInputWrapper controls = container.Build<BodyLookup>().rlo(TargetType.Player, machine).GetComponent<MachineInputWrapper>();
        LobbyStartTimer lobby = container.Build<LobbyStartTimer>();
        Input.SetKey(KeyCode.W, true);
        EngineHost.RunFrames(2);
        Assert.Equal(0f, controls.forwardAxis);

        ProgressionTests.RunUntil(lobby.IsClosed);
        EngineHost.RunFrames(2);

        Assert.Equal(1f, controls.forwardAxis);
        Assert.Contains(NetworkEvent.OnPlayerInputChanged, GameServer.Received);
    }
}
