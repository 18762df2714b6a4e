/*
 * The practice battle against the AI (J41) with the AI opponents' weapons (J33): an opponent that
 * sees the player turns its laser cannon to the player and fires.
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
}
