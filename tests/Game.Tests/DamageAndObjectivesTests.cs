/*
 * Damage, destruction and healing and the battle objectives, through the multiplayer
 * battle scenes as AppFlags loads them, with the events the game server stand-in sends: a shot the
 * server confirms takes health off the robot's cube and its health bar and shows a hit indicator;
 * a team base's capture progress fills the capture bar of a Classic battle; the protonium core of a
 * Normal battle lies where the server spawns it and rides on the player who picks it up. Then the rules they
 * rest on: a shot's damage spread over the connected cubes, a cube cut off when its neighbour dies.
 */
using System;
using System.Collections.Generic;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class DamageAndObjectivesTests : IDisposable
{
    /* As BattleTests: no reply on its way, no scene, connection or world switch is left behind. */
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    /* The player logged in, with the robot saved in the garage (a pilot seat, then a row of
       cubes behind it) put in the match as the mothership does before a battle. */
    static void StartWithRobot(int cubes)
    {
        uint[] row = new uint[cubes];
        for (int i = 0; i < cubes; i++)
        {
            row[i] = CubeTypeID.StandardCubeID;
        }
        BattleTests.StartWithRobot(WeaponCategory.NotAWeapon, row);
    }

    /* The local robot's cube at a cell. */
    static CubeData CubeAt(IContainer container, int machine, Byte3 cell)
    {
        return container.Build<CameraProbe>().GetStorage(TargetType.Player, machine).GetCube(cell).GetData();
    }

    /* A shot on the robot's cube at a cell, as the game server confirms it to every client. */
    internal static byte[] Shot(int machine, Byte3 cell, int damage, bool destroyed)
    {
        ActionData shot = new ActionData();
        shot.machineId = machine;
        FireRequest hit = new FireRequest();
        hit.SlotId = machine;
        hit.Location = cell;
        hit.Amount = damage;
        hit.IsLocked = destroyed;
        shot.hitResults.Add(hit);
        return shot.Serialize();
    }

    /* The game server confirms a hit on the back cube of the robot: the cube loses the damage, the
       HUD's health bar drops by the same share of the robot's health and a hit indicator shows. */
    [Fact]
    public void DamageTheServerConfirmsReachesTheCubeAndTheHealthBar()
    {
        StartWithRobot(1);
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        Simulation.LocalPlayerHealthBarView bar = BattleTests.View<Simulation.LocalPlayerHealthBarView>();
        CubeData back = CubeAt(container, machine, new Byte3(1, 0, 2));
        CubeData pilot = CubeAt(container, machine, new Byte3(1, 0, 1));
        int full = back.health + pilot.health;
        Assert.Equal(1f, bar.healthBar.fillAmount);

        GameServer.Send(NetworkEvent.DestroyCube, Shot(machine, back.gridPosition, back.health / 2, false));
        EngineHost.RunFrames(5);

        Assert.Equal(back.maxHealth - back.maxHealth / 2, back.health);
        Assert.Equal((full - back.maxHealth / 2) / (float)full, bar.healthBar.fillAmount, 3);
        Assert.Contains(GameObject.Find("HUD").GetComponentsInChildren<Transform>(), shown => shown.name.StartsWith("Indicator(") && shown.gameObject.activeInHierarchy);
    }

    /* A Classic battle: the game server reports the capture progress of the player's team base,
       and the HUD's bar of the player's team fills to it while the other team's stays. */
    [Fact]
    public void ATeamBaseCaptureProgressFromTheServerMovesTheCaptureBar()
    {
        StartWithRobot(1);
        int machine;
        BattleTests.JoinBattle(GameModeType.ClassicMode, out machine);
        TeamBaseStatsView bars = BattleTests.View<TeamBaseStatsView>();
        float other = bars.otherTeamBar.fillAmount;

        GameServer.Send(NetworkEvent.TeamBaseState, new MachineRotationMessage(GameTime.GetLocalTeam(), 0.4f, 0f).Serialize());
        EngineHost.RunFrames(2);

        Assert.Equal(0.4f, bars.ownTeamBar.fillAmount, 2);
        Assert.Equal(other, bars.otherTeamBar.fillAmount);
    }

    /* The game server confirms the middle cube of the row behind the pilot seat destroyed: the
       cube behind it, joined to the seat only through it, is cut off and destroyed with it, the
       cube in front stays whole, and the health bar loses both. */
    [Fact]
    public void ACubeCutOffWhenItsNeighbourDiesIsDestroyedToo()
    {
        StartWithRobot(3);
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        Simulation.LocalPlayerHealthBarView bar = BattleTests.View<Simulation.LocalPlayerHealthBarView>();
        CubeData pilot = CubeAt(container, machine, new Byte3(1, 0, 1));
        CubeData front = CubeAt(container, machine, new Byte3(1, 0, 2));
        CubeData middle = CubeAt(container, machine, new Byte3(1, 0, 3));
        CubeData back = CubeAt(container, machine, new Byte3(1, 0, 4));
        float full = pilot.health + front.health + middle.health + back.health;

        GameServer.Send(NetworkEvent.DestroyCube, Shot(machine, middle.gridPosition, middle.health, true));
        EngineHost.RunFrames(5);

        Assert.True(middle.IsDestroyed());
        Assert.True(back.IsDestroyed());
        Assert.True(back.isDetached());
        Assert.Equal(front.maxHealth, front.health);
        Assert.False(front.isDetached());
        Assert.Equal((pilot.health + front.health) / full, bar.healthBar.fillAmount, 3);
    }

    /* A shot at the back cube of the row with more damage than the cube holds: the cube takes
       all its health and the rest goes on to the cube joined to it, no further; the hits the shot
       sends name the first destroyed and the second with the damage it took. */
    [Fact]
    public void DamageBeyondACubesHealthSpreadsToTheConnectedCube()
    {
        StartWithRobot(3);
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        ChunkStorage cubes = container.Build<CameraProbe>().GetStorage(TargetType.Player, machine);
        CubeData front = CubeAt(container, machine, new Byte3(1, 0, 2));
        CubeData middle = CubeAt(container, machine, new Byte3(1, 0, 3));
        CubeData back = CubeAt(container, machine, new Byte3(1, 0, 4));
        CubeDamageDistributor damage = container.Build<CubeDamageDistributor>();

        Dictionary<CubeData, int> left = damage.CalculateDamage(back, back.health + middle.health / 2, 0f, 0f, 1f, cubes, null, TargetType.Player);

        Assert.Equal(2, left.Count);
        Assert.Equal(0, left[back]);
        Assert.Equal(middle.health - middle.health / 2, left[middle]);
        Assert.False(left.ContainsKey(front));
        List<FireRequest> hits = new List<FireRequest>();
        damage.BuildFireRequests(machine, left, ref hits, TargetType.Player, cubes);
        FireRequest backHit = hits.Find(hit => hit.Location.Equals(back.gridPosition));
        FireRequest middleHit = hits.Find(hit => hit.Location.Equals(middle.gridPosition));
        Assert.Equal(back.health, backHit.Amount);
        Assert.True(backHit.IsLocked);
        Assert.Equal(middle.health / 2, middleHit.Amount);
        Assert.False(middleHit.IsLocked);
    }

    /* A Normal battle: the game server spawns the protonium core, which shows on the ground where
       the server put it; the local player picks it up and the core rides on the robot, and while
       the player carries it the client keeps telling the server it brings the core to the shield,
       and stops once the player drops it. */
    [Fact]
    public void TheServersCoreLiesWhereItSpawnsAndRidesOnThePlayerWhoPicksItUp()
    {
        StartWithRobot(1);
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        ProtoniumCoreController core = BattleTests.View<ProtoniumCoreController>();
        Assert.False(core.gameObject.activeSelf);

        GameServer.Send(NetworkEvent.SpawnCore, new MachinePositionMessage(new Vector3(10f, 0f, 50f)).Serialize());
        EngineHost.RunFrames(2);

        Assert.True(core.gameObject.activeSelf);
        Assert.True(Vector3.Distance(new Vector3(10f, 0f, 50f), core.transform.position) < 0.1f, core.transform.position.ToString());

        GameServer.Send(NetworkEvent.PickupCore, new IndexStateSerializer(GameServer.PlayerId).Serialize());
        EngineHost.RunFrames(2);

        Assert.Same(container.Build<BodyLookup>().GetRigidbody(TargetType.Player, machine).transform, core.transform.parent);
        ProgressionTests.RunUntil(() => GameServer.Received.Contains(NetworkEvent.EnterShieldWithCore));

        GameServer.Send(NetworkEvent.DropCore, new ItemRequestData(GameServer.PlayerId).Serialize());
        EngineHost.RunFrames(2);
        int told = GameServer.Received.FindAll(sent => sent == NetworkEvent.EnterShieldWithCore).Count;
        EngineHost.RunFrames(180);
        Assert.Equal(told, GameServer.Received.FindAll(sent => sent == NetworkEvent.EnterShieldWithCore).Count);
    }
}
