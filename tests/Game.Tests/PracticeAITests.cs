/*
 * The practice battle against the AI with the AI opponents' weapons: an opponent drives
 * along its path, and an opponent that sees the player turns its laser cannon to the player and fires.
 */
using System;
using GameServers;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class PracticeAITests : IDisposable
{
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    /* The player's robot (a pilot seat and a laser cannon) is copied to the AI opponents. The
       player comes 20 m from the first one, 30 degrees off its nose: in its sight cone and its
       cannon's reach (its need of a clear line of sight is off, as the engine stand-in's casts hit
       nothing). The opponent sees the player and fires, and its cannon's turret turns to the player. */
    [Fact]
    public void AnAIOpponentThatSeesThePlayerAimsItsLaserCannonAtThePlayerAndFires()
    {
        IContainer container = StartPractice();
        Simulation.AIMind mind = UnityEngine.Object.FindObjectsOfType<Simulation.AIMind>()[0];
        EngineHost.RunFrames(5);
        BaseWeapon laser = mind.GetComponentInChildren<BaseWeapon>();
        mind.GetAgentData().needsLineOfSight = false;
        Rigidbody player = container.Build<BodyLookup>().GetRigidbody(TargetType.Player, container.Build<TargetIndexTable>().GetExtra(TargetType.Player, 0));
        player.position = mind.transform.position + Quaternion.Euler(0f, 30f, 0f) * mind.transform.forward * 20f;
        float placed = Time.time;

        ProgressionTests.RunUntil(() => mind.IsPlayerFound() && laser.GetWeapon().GetLastFireTime() > placed);
        ProgressionTests.RunUntil(() => Vector3.Angle(laser.VerticalTransform.forward, player.position - laser.transform.position) < 10f);
    }

    /* The first AI opponent, placed at its team's spawn point 100 m beyond its path's first node and
       far from the camera (which follows the player), is paused: its kinematic body is moved along
       the path toward that node over the map's terrain. With the player (and so the camera) 30 m
       behind it, its body is simulated again and its mind drives it on toward the node (its body's
       velocity heads there; the engine stand-in moves no body by its velocity). */
    [Fact]
    public void AnAIOpponentDrivesAlongItsPathTowardItsNextNode()
    {
        IContainer container = StartPractice();
        Simulation.AIMind mind = UnityEngine.Object.FindObjectsOfType<Simulation.AIMind>()[0];
        Rigidbody body = mind.GetComponent<Rigidbody>();
        ProgressionTests.RunUntil(() => mind.isPaused && mind.nextPathNode != null);
        Vector3 node = mind.nextPathNode.position;
        float distance = Vector3.Distance(body.position, node);

        ProgressionTests.RunUntil(() => Vector3.Distance(body.position, node) < distance - 2f);
        Rigidbody player = container.Build<BodyLookup>().GetRigidbody(TargetType.Player, container.Build<TargetIndexTable>().GetExtra(TargetType.Player, 0));
        player.position = body.position - mind.transform.forward * 30f;
        ProgressionTests.RunUntil(() => !mind.isPaused && Vector3.Dot(body.velocity, (node - body.position).normalized) > 2f);
    }

    /* The player's shot destroys the first opponent's pilot seat (the offline server confirms
       it as sent): the opponent is out and the kills HUD counts it. An opponent's shot then
       destroys the player's pilot seat: the count clears, and three seconds later the robot is
       back in play. */
    [Fact]
    public void APracticeKillCountsOnTheHudAndThePlayersRobotComesBackAfterItsDeath()
    {
        IContainer container = StartPractice();
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        UILabel kills = BattleTests.View<HUDPracticeKillsUpdater>().killsValueLabel;
        EngineHost.RunFrames(5);

        ShootPilotSeat(container, 0, 1);
        Assert.False(inPlay.IsAlive(TargetType.Player, 1));
        Assert.Equal("1", kills.text);

        float shot = Time.time;
        ShootPilotSeat(container, 2, 0);
        Assert.False(inPlay.IsAlive(TargetType.Player, 0));
        Assert.Equal("0", kills.text);
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, 0));
        Assert.True(Time.time - shot >= 3f);
    }

    /* A shot from one player's weapon that takes all the health of the other player's pilot seat. */
    static void ShootPilotSeat(IContainer container, int shooter, int target)
    {
        TargetIndexTable machines = container.Build<TargetIndexTable>();
        int machine = machines.GetExtra(TargetType.Player, target);
        CubeData pilot = container.Build<CameraProbe>().GetStorage(TargetType.Player, machine).GetCube(new Byte3(1, 0, 1)).GetData();
        FireRequest hit = new FireRequest();
        hit.SlotId = machine;
        hit.Location = pilot.gridPosition;
        hit.Amount = pilot.health;
        hit.IsLocked = true;
        container.Build<FireWeaponAtPlayerCommand>().Inject(new TimedEffectSource(Vector3.zero, Vector3.zero, Vector3.zero,
            machines.GetExtra(TargetType.Player, shooter), new Byte3(1, 0, 2), new System.Collections.Generic.List<FireRequest> { hit }, Time.time)).Execute();
        EngineHost.RunFrames(2);
    }

    /* The practice battle with the player's robot (a pilot seat and a laser cannon), copied to the
       AI opponents, once the first opponent has its mind. */
    static IContainer StartPractice()
    {
        ProgressionTests.Start();
        GameServer.Reset();
        MachineModel model = new MachineModel();
        model.GetCubes().Add(BattleTests.Cube(2295832801u, 1));
        model.GetCubes().Add(BattleTests.Cube(2295832803u, 2));
        RobotSaveData robot = new RobotSaveData("Rover", "0", 1u, 0f, WeaponCategory.NotAWeapon);
        robot.ImageData = model.GetCompresesdRobotData();
        robot.ModelData = robot.ImageData;
        GameTime.GeneratePilotState(robot);
        IContainer container = BattleTests.LoadBattle<MainSimulationSinglePlayerAI>(GameModeType.PraticeMode, SceneTable.PracticeScene);
        ProgressionTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Simulation.AIMind>().Length > 0);
        return container;
    }
}
