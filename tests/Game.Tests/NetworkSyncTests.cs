/*
 * Network sync of the other players' machines in a multiplayer battle, through its scene as
 * AppFlags loads it once the mothership has put the player's robot in the match: the game server
 * brings another player's machine in and then passes on the snapshots its client sends, and the
 * machine moves toward the sent positions, while the player's own machine is sent to the game
 * server as snapshots. Then the rule the client predictors' pings rest on: a ping
 * the server passes on from another player is answered with the ping to set for that player.
 */
using System;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class NetworkSyncTests : IDisposable
{
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    /* The game server puts an enemy in the match, whose robot the game's services give the battle
       with the player's before its machines are loaded, and brings that player's machine in 30 m
       ahead on the other team, then passes on three snapshots of it driving sideways, 10 to 12 m
       along x: the machine, held until its first snapshots, leaves its spawn point toward them. */
    [Fact]
    public void AnotherPlayersMachineMovesTowardItsSnapshots()
    {
        IContainer container = AwarenessAndBonusTests.BattleWithEnemy();
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        int other = GameServer.PlayerId + 1;
        Assert.NotEqual(container.Build<TargetAssignments>().GetTargetSlot(TargetType.Player, GameServer.PlayerId),
            container.Build<TargetAssignments>().GetTargetSlot(TargetType.Player, other));
        Transform machine = container.Build<BodyLookup>().GetRigidbody(TargetType.Player, container.Build<TargetIndexTable>().GetExtra(TargetType.Player, other)).transform;
        EngineHost.RunFrames(5);
        float placed = machine.position.x;
        Assert.True(placed < 1f, placed.ToString());

        for (int i = 0; i < 3; i++)
        {
            GameServer.SendSnapshot(other, new Vector3(10f + i, 0f, 30f), Quaternion.identity, 1f + 0.1f * i);
        }
        EngineHost.RunFrames(2);
        float first = machine.position.x;
        EngineHost.RunFrames(30);

        Assert.True(first > placed && machine.position.x > first && machine.position.x > 9f, first + " " + machine.position);
        Assert.InRange(machine.position.z, 29f, 31f);
    }

    /* The player's own machine, placed by the game server 20 m along x, is sent to the game server
       as snapshots of its body, about every 1/15 s, once the battle runs. */
    [Fact]
    public void ThePlayersOwnMachineIsSentAsSnapshots()
    {
        BattleTests.StartWithRobot();
        GameServer.SpawnPoint = new Vector3(20f, 0f, 0f);
        IContainer container = BattleTests.LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        ProgressionTests.RunUntil(() => GameServer.ClientConnected && inPlay.IsAlive(TargetType.Player, GameServer.PlayerId));
        int sent = GameServer.Snapshots.Count;
        EngineHost.RunFrames(30);

        Assert.InRange(GameServer.Snapshots.Count - sent, 6, 8);
        Assert.InRange(BitConverter.ToSingle(GameServer.Snapshots[GameServer.Snapshots.Count - 1], 0), 19f, 21f);
    }

    /* Another player's client pings this player's machine: the server passes the ping on (its
       time, the machine pinged and the player who asks), and the client answers with the ping the
       server sets back on the asker's side, not with another ping to pass on. */
    [Fact]
    public void APingPassedOnFromAnotherPlayerIsAnsweredWithThePingToSet()
    {
        BattleTests.StartWithRobot();
        BattleTests.LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());
        ProgressionTests.RunUntil(() => GameServer.ClientConnected);
        PingCommandData ping = new PingCommandData(1f, GameServer.PlayerId);
        ping.lbu = GameServer.PlayerId + 1;

        GameServer.Send(NetworkEvent.GetClientPings, ping.Serialize());
        EngineHost.RunFrames(2);

        Assert.Contains(NetworkEvent.SetClientPing, GameServer.Received);
        Assert.DoesNotContain(NetworkEvent.GetClientPings, GameServer.Received);
    }
}
