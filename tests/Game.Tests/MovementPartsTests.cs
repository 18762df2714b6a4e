/*
 * Driving through the movement parts other than wheels: the test mode spawns the player's
 * saved robot with the part, the drive or steering input held in the robot's controls reaches the
 * part through its manager or its cube input, and the part's own code turns it into torque, a
 * steer or a push on the robot's body.
 */
using System;
using UnityEngine;
using Xunit;

public class MovementPartsTests : IDisposable
{
    /* No scene, connection or world switch outlives a test. */
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    static CubeInfo Part(uint type, byte x, byte z, byte rotation = 0)
    {
        CubeInfo cube = BattleTests.Cube(type, z);
        cube.gridLocation = new Byte3(x, 0, z);
        cube.rotationIndex = rotation;
        return cube;
    }

    /* The saved robot (a pilot seat and a chassis cube with the given parts) spawned in the test
       mode and let go by the spawn's freeze, then the control held for the given frames (the
       engine's input has no device: the input engine is held off, as while a popup has the
       input, and the test hands the controls the input once); the robot's body. */
    static Rigidbody DriveWith(CharacterInputAxis control, int frames, params CubeInfo[] parts)
    {
        ProgressionTests.Start();
        GameServers.GameServer.Reset();
        MachineModel model = new MachineModel();
        model.GetCubes().Add(BattleTests.Cube(2295832801u, 1));
        model.GetCubes().Add(BattleTests.Cube(CubeTypeID.StandardCubeID, 2));
        foreach (CubeInfo part in parts)
        {
            model.GetCubes().Add(part);
        }
        RobotSaveData robot = new RobotSaveData("Rover", "0", 1u, 0f, WeaponCategory.NotAWeapon);
        robot.ImageData = model.GetCompresesdRobotData();
        robot.ModelData = robot.ImageData;
        GameTime.GeneratePilotState(robot);
        Svelto.IoC.IContainer container = BattleTests.LoadBattle<MainSimulationTestMode>(GameModeType.TestMode, SceneTable.TestModeScene);
        ProgressionTests.RunUntil(() => container.Build<ITargetRegistry>().IsAlive(TargetType.Player, 0));
        EngineHost.RunFrames(5);
        Rigidbody body = container.Build<BodyLookup>().GetRigidbody(TargetType.Player, container.Build<TargetIndexTable>().GetExtra(TargetType.Player, 0));
        ProgressionTests.RunUntil(() => !body.isKinematic);

        InputCharacterData input = new InputCharacterData();
        input[control] = 1f;
        container.Build<EnabledFlag>().isEnabled = false;
        body.GetComponent<MachineInputWrapper>().HandleCharacterInput(input);
        EngineHost.RunFrames(frames);
        return body;
    }

    /* The tank track controller ramps the track's motor torque up once it has weighed the tracks. */
    [Fact]
    public void TheDriveInputTurnsTheTankTracks()
    {
        Rigidbody body = DriveWith(CharacterInputAxis.VERTICAL, 90, Part(2295832810u, 2, 2));
        Assert.True(body.GetComponentInChildren<CubeTankTrack>().centerCollider.motorTorque > 0f);
    }

    /* Turning right on the spot, a track on the right of the robot's centre of mass (the middle of
       its cubes) runs backwards. */
    [Fact]
    public void TurningOnTheSpotRunsTheTrackOnTheInnerSideBackwards()
    {
        Rigidbody body = DriveWith(CharacterInputAxis.HORIZONTAL, 90, Part(2295832810u, 2, 2));
        CubeTankTrack track = body.GetComponentInChildren<CubeTankTrack>();
        Assert.Equal(CubeTankTrack.MachineSide.right, track.side);
        Assert.True(track.centerCollider.motorTorque < 0f);
    }

    /* The hover blade pushes the robot forward. */
    [Fact]
    public void TheDriveInputPushesTheRobotOnItsHoverBlade()
    {
        Rigidbody body = DriveWith(CharacterInputAxis.VERTICAL, 20, Part(2295832811u, 2, 2));
        Assert.True(Vector3.Dot(body.velocity, body.transform.forward) > 0f, body.velocity.ToString());
    }

    /* The thruster facing forward fires on the forward input and pushes the robot forward. */
    [Fact]
    public void TheDriveInputFiresTheForwardThruster()
    {
        Rigidbody body = DriveWith(CharacterInputAxis.VERTICAL, 20, Part(2295832812u, 2, 2));
        Assert.True(Vector3.Dot(body.velocity, body.transform.forward) > 0f, body.velocity.ToString());
    }

    /* Pushed forward by its thruster, the robot's wing (an aerofoil rolled onto its side) lifts it. */
    [Fact]
    public void TheAerofoilLiftsTheRobotItsThrusterDrives()
    {
        Rigidbody body = DriveWith(CharacterInputAxis.VERTICAL, 20, Part(2295832812u, 1, 3), Part(2295832813u, 2, 2, 16));
        Assert.True(body.velocity.y > 0f, body.velocity.ToString());
    }

    /* The steering input turns the ski. */
    [Fact]
    public void TheSteeringInputTurnsTheSki()
    {
        Rigidbody body = DriveWith(CharacterInputAxis.HORIZONTAL, 20, Part(2295832814u, 2, 2));
        Assert.NotEqual(0f, body.GetComponentInChildren<Simulation.CubeSki>().wheelCollider.steerAngle);
    }
}
