/*
 * The practice battle against the AI (J41) with the AI opponents' weapons (J33): an opponent drives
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
        mind.GetAgentData().mdy = false;
        Rigidbody player = container.Build<BodyLookup>().rlo(TargetType.Player, container.Build<TargetIndexTable>().GetExtra(TargetType.Player, 0));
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
        Rigidbody player = container.Build<BodyLookup>().rlo(TargetType.Player, container.Build<TargetIndexTable>().GetExtra(TargetType.Player, 0));
        player.position = body.position - mind.transform.forward * 30f;
        ProgressionTests.RunUntil(() => !mind.isPaused && Vector3.Dot(body.velocity, (node - body.position).normalized) > 2f);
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
