/*
 * Driving and firing the robot a battle spawns from the player's saved cubes: in the
 * test mode the drive input turns the robot's wheels; in a multiplayer battle its laser cannon
 * fires, held fire only once per the cannon's cooldown, and the shot goes to the game server, as
 * does the local input once the lobby has closed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GameServers;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class DriveAndFireTests : IDisposable
{
    /* No reply on its way, scene, connection or world switch outlives a test. */
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    static CubeInfo Cube(uint type, byte x, byte z)
    {
        CubeInfo cube = new CubeInfo();
        cube.typeId = type;
        cube.gridLocation = new Byte3(x, 0, z);
        return cube;
    }

    /* The player logged in, with the saved robot (a pilot seat, a chassis cube with a wheel
       beside it and a laser cannon in front) put in the match, the battle loaded as AppFlags does and run until the robot is in play and placed; the
       robot's body and the battle's container. */
    static Rigidbody BattleWithRobot<TRoot>(GameModeType mode, string scene, out IContainer container) where TRoot : MainSimulation, new()
    {
        MachineModel model = new MachineModel();
        model.GetCubes().Add(Cube(2295832801u, 1, 1));
        model.GetCubes().Add(Cube(CubeTypeID.StandardCubeID, 1, 2));
        model.GetCubes().Add(Cube(2295832802u, 2, 2));
        model.GetCubes().Add(Cube(2295832803u, 1, 3));
        BattleTests.StartWithRobot(WeaponCategory.LaserCannon, model);

        SceneTable.Register();
        TaskRunner.Instance.Run(new AppFlags().SwitchToMatch(new MatchInfo(scene, false, mode, 0u, new GameRules())), false);
        ProgressionTests.RunUntil(() => EngineHost.LoadedScene == scene);
        EngineHost.Frame();
        UnityContext<TRoot> context = UnityEngine.Object.FindObjectOfType<UnityContext<TRoot>>();
        object root = typeof(UnityContext<TRoot>).GetField("compositionRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);
        container = ((MainSimulation)root).container;

        int playerId = 0;
        if (mode != GameModeType.TestMode)
        {
            ProgressionTests.RunUntil(() => GameServer.ClientConnected);
            playerId = GameServer.PlayerId;
        }
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, playerId));
        EngineHost.RunFrames(5);
        int machine = container.Build<TargetIndexTable>().GetExtra(TargetType.Player, playerId);
        return container.Build<BodyLookup>().GetRigidbody(TargetType.Player, machine);
    }

    /* The drive input lands in the robot's controls (the engine's input has no device, so the
       test hands them what the input engine would): on the next physics step the motorized wheel
       gets the engine's torque and steers; the input engine then hands the controls the (empty)
       input of the frame, and the wheel brakes. */
    [Fact]
    public void TheDriveInputTurnsTheRobotsWheels()
    {
        Rigidbody body = BattleWithRobot<MainSimulationTestMode>(GameModeType.TestMode, SceneTable.TestModeScene, out _);
        MachineInputWrapper controls = body.GetComponent<MachineInputWrapper>();
        CubeWheel wheel = body.GetComponentInChildren<CubeWheel>();
        WheelCollider collider = body.GetComponentInChildren<WheelCollider>();
        Assert.Equal(0f, collider.motorTorque);

        InputCharacterData input = new InputCharacterData();
        input[CharacterInputAxis.VERTICAL] = 1f;
        input[CharacterInputAxis.HORIZONTAL] = 1f;
        controls.HandleCharacterInput(input);
        EngineHost.Frame();

        Assert.Equal(wheel.maxTorque * wheel.acceleration, collider.motorTorque);
        Assert.Equal(0f, collider.brakeTorque);
        Assert.Equal(wheel.maxSteeringAngle, Mathf.Abs(collider.steerAngle));
        Assert.Equal(0f, controls.forwardAxis);

        EngineHost.Frame();
        Assert.Equal(0f, collider.motorTorque);
        Assert.Equal(wheel.motorizedBrakeTorque, collider.brakeTorque);
    }

    /* The laser cannon of the robot in a multiplayer battle fires the shot its fire timing queued
       (the fire button's press lands there): the muzzle flash shows on the cannon, and the shot,
       which damaged nothing, goes to the game server as a miss for the other players to show. */
    [Fact]
    public void FiringTheLaserCannonShootsAndTellsTheGameServer()
    {
        Rigidbody body = BattleWithRobot<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString(), out _);
        InstantProjectileWeapon laser = body.GetComponentInChildren<InstantProjectileWeapon>();
        WeaponController weapon = laser.GetWeapon();
        Assert.Null(laser.GetComponentInChildren<ParticleSystem>());
        Assert.DoesNotContain(NetworkEvents.NetworkEvent.FireMiss, GameServer.Received);

        weapon.firePending = true;
        EngineHost.Frame();
        EngineHost.Frame();

        Assert.False(weapon.firePending);
        ParticleSystem muzzleFlash = laser.GetComponentInChildren<ParticleSystem>();
        Assert.NotNull(muzzleFlash);
        Assert.True(muzzleFlash.gameObject.activeInHierarchy);
        Assert.Contains(NetworkEvents.NetworkEvent.FireMiss, GameServer.Received);
    }

    /* Fire held (the press queued again every frame): the laser cannon shoots at once, then
       again each time the cooldown the server's cube list gives it has passed, not every frame. */
    [Fact]
    public void HeldFireShootsOncePerTheLaserCannonsCooldown()
    {
        Rigidbody body = BattleWithRobot<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString(), out _);
        WeaponController weapon = body.GetComponentInChildren<InstantProjectileWeapon>().GetWeapon();
        float cooldown = (uint)GameDataServices.CubeList[0][14] / 1000f;
        List<float> shots = new List<float>();
        for (int frame = 0; frame < 40; frame++)
        {
            int sent = GameServer.Received.Count;
            weapon.firePending = true;
            EngineHost.Frame();
            if (GameServer.Received.GetRange(sent, GameServer.Received.Count - sent).Contains(NetworkEvents.NetworkEvent.FireMiss))
            {
                shots.Add(Time.time);
            }
        }

        Assert.Equal(3, shots.Count);
        Assert.InRange(shots[1] - shots[0], cooldown, cooldown + Time.deltaTime);
        Assert.InRange(shots[2] - shots[1], cooldown, cooldown + Time.deltaTime);
    }

    /* The input engine hands the local player's input to the network input sender every frame,
       which sends it to the game server when it changed (the robot starts with its headlight on),
       but only once the lobby's countdown has closed. */
    [Fact]
    public void TheLocalInputGoesToTheGameServerOnceTheLobbyHasClosed()
    {
        IContainer container;
        BattleWithRobot<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString(), out container);
        LobbyStartTimer lobby = container.Build<LobbyStartTimer>();
        Assert.False(lobby.IsClosed());
        Assert.DoesNotContain(NetworkEvents.NetworkEvent.OnPlayerInputChanged, GameServer.Received);

        ProgressionTests.RunUntil(lobby.IsClosed);
        EngineHost.Frame();

        Assert.Contains(NetworkEvents.NetworkEvent.OnPlayerInputChanged, GameServer.Received);
    }
}
