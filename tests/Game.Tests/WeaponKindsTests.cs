/*
 * Aiming and firing each kind of weapon on the robot a multiplayer battle spawns from the
 * player's saved cubes (a pilot seat and the weapon): each kind shoots its own way and tells the
 * game server what its shot sends.
 */
using System;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class WeaponKindsTests : IDisposable
{
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    /* The player's saved robot, a pilot seat with the given weapon in front, in a multiplayer
       battle, run until the robot is in play and placed; its body. */
    static Rigidbody ArmedRobot(uint weaponType)
    {
        BattleTests.StartWithRobot(WeaponCategory.NotAWeapon, weaponType);
        int machine;
        IContainer container = BattleTests.JoinBattle(GameModeType.Normal, out machine);
        return container.Build<BodyLookup>().GetRigidbody(TargetType.Player, machine);
    }

    /* The plasma launcher's queued shot launches a plasma projectile and tells the game server of
       the shot for the other players to show; the projectile, striking nothing, flies on until
       its time is up. */
    [Fact]
    public void ThePlasmaLauncherLaunchesAProjectile()
    {
        PlasmaCannon plasma = ArmedRobot(2295832804u).GetComponentInChildren<PlasmaCannon>();
        plasma.GetWeapon().firePending = true;
        EngineHost.Frame();

        Assert.Contains(NetworkEvent.FireWeaponEffect, GameServer.Received);
        PlasmaCannonProjectile shot = UnityEngine.Object.FindObjectOfType<PlasmaCannonProjectile>();
        Assert.True(shot.gameObject.activeInHierarchy);
        ProgressionTests.RunUntil(() => !shot.gameObject.activeInHierarchy);
    }

    /* Once the lobby has closed the rail gun charges (the game server told of each of its
       charge states) without shooting; the shot its charged fire timing then queues (fire pressed)
       flies, and, having damaged nothing, goes to the game server as a miss; its aim marker, placed
       by the local robot's weapon raycast, hides its particles as the aim meets nothing. The battle
       then left, the rail gun is taken down without an error. */
    [Fact]
    public void TheRailGunChargesThenShoots()
    {
        Rigidbody body = ArmedRobot(2295832830u);
        RailGunWeapon rail = (RailGunWeapon)body.GetComponentInChildren<RailGun>().GetWeapon();
        ProgressionTests.RunUntil(() => rail.GetState() == FireTimingController.FireState.Charged);
        Assert.Contains(NetworkEvent.RailGunState, GameServer.Received);
        Assert.DoesNotContain(NetworkEvent.FireMiss, GameServer.Received);

        rail.firePending = true;
        EngineHost.Frame();

        Assert.False(GameObject.Find("RailGunVisibleMarker(Clone)").GetComponent<ParticleSystem>().renderer.enabled);
        Assert.False(rail.firePending);
        Assert.Contains(NetworkEvent.FireMiss, GameServer.Received);
        Assert.True(UnityEngine.Object.FindObjectOfType<RailGunProjectile>().gameObject.activeInHierarchy);

        string thrown = null;
        Application.RegisterLogCallback((text, trace, type) => thrown = type == LogType.Exception ? text : thrown);
        BattleTests.LeaveBattle();
        Assert.Null(thrown);
    }

    /* The nano beam, timed by a fire controller of its own, fired as that controller fires it on
       the fire button's press and release (the engine's input has no device): the press shows its
       beam on the cube and tells the game server of the beam's state; the release takes the beam
       back and tells the game server again. */
    [Fact]
    public void TheNanoBeamShowsItsBeamWhileFiredAndTellsTheGameServer()
    {
        Simulation.NanoBeam nano = ArmedRobot(2295832831u).GetComponentInChildren<Simulation.NanoBeam>();
        NanoBeamWeapon beam = (NanoBeamWeapon)nano.GetWeapon();
        Assert.IsType<FireController>(beam.weaponInputFireTiming);
        Simulation.NanoBeamLaserGfx laser = nano.GetComponentInChildren<Simulation.NanoBeamLaserGfx>(true);

        beam.UpdateBeamWithFlags(true, false, false);
        EngineHost.Frame();
        Assert.True(laser.gameObject.activeInHierarchy);
        Assert.Single(GameServer.Received.FindAll(sent => sent == NetworkEvent.NanoBeamFireState));

        beam.UpdateBeamWithFlags(false, true, false);
        EngineHost.RunFrames(10);
        Assert.False(laser.gameObject.activeInHierarchy);
        Assert.Equal(2, GameServer.Received.FindAll(sent => sent == NetworkEvent.NanoBeamFireState).Count);
    }
}
