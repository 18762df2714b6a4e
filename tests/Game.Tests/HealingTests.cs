/*
 * Healing in the Pit, where the game server's confirmed kill heals the killer: the
 * client spreads the heal over its damaged cubes, sends it to the game server as a self heal, and
 * the server's answer gives the cubes and the HUD's health bar their health back. Then the rule it
 * rests on: healing capped at full health.
 */
using System;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class HealingTests : IDisposable
{
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    /* The Pit joined on the game server with the robot saved in the garage (a pilot seat, a cube
       behind it and a laser cannon behind that) in play; the container and the robot's machine. */
    static IContainer JoinPit(out int machine)
    {
        BattleTests.StartWithRobot(WeaponCategory.LaserCannon, CubeTypeID.StandardCubeID, 2295832803u);
        return BattleTests.JoinBattle(GameModeType.Pit, out machine);
    }

    /* The robot's back cube is damaged by a shot the server confirms; then the server confirms a
       kill by the player: the cube and the health bar get their health back in full, and the
       laser, started again with the healed robot, still fires. */
    [Fact]
    public void AKillTheServerConfirmsHealsTheDamagedRobot()
    {
        int machine;
        IContainer container = JoinPit(out machine);
        Simulation.LocalPlayerHealthBarView bar = BattleTests.View<Simulation.LocalPlayerHealthBarView>();
        CubeData back = container.Build<CameraProbe>().GetStorage(TargetType.Player, machine).GetCube(new Byte3(1, 0, 2)).GetData();
        GameServer.Send(NetworkEvent.DestroyCube, DamageAndObjectivesTests.Shot(machine, back.gridPosition, back.health / 2, false));
        EngineHost.RunFrames(5);
        Assert.True(bar.healthBar.fillAmount < 1f);

        GameServer.Send(NetworkEvent.ConfirmedKill, new IntPairData(GameServer.PlayerId + 1, GameServer.PlayerId).Serialize());
        EngineHost.RunFrames(5);

        Assert.Contains(NetworkEvent.HealSelf, GameServer.Received);
        Assert.Equal(back.maxHealth, back.health);
        Assert.Equal(1f, bar.healthBar.fillAmount);
        Assert.Contains(NetworkEvent.PostFullHeal, GameServer.Received);
        UnityEngine.Object.FindObjectOfType<InstantProjectileWeapon>().GetWeapon().firePending = true;
        EngineHost.RunFrames(2);
        Assert.Contains(NetworkEvent.FireMiss, GameServer.Received);
    }

    /* The game server answers a self heal of more than the back cube lost: the cube comes back to
       its full health, no further, and the robot's health with it; a kill then finds the robot
       whole, so no heal is sent and the full heal is told at once. */
    [Fact]
    public void HealingMoreThanTheLostHealthFillsTheCubeAndNoFurther()
    {
        int machine;
        IContainer container = JoinPit(out machine);
        TargetProgressTracker health = container.Build<TargetProgressTracker>();
        CubeData back = container.Build<CameraProbe>().GetStorage(TargetType.Player, machine).GetCube(new Byte3(1, 0, 2)).GetData();
        GameServer.Send(NetworkEvent.DestroyCube, DamageAndObjectivesTests.Shot(machine, back.gridPosition, back.health / 2, false));
        EngineHost.RunFrames(5);
        FireRequest heal = new FireRequest();
        heal.Location = back.gridPosition;
        heal.Amount = back.maxHealth;

        GameServer.Send(NetworkEvent.HealSelfResponse, new FireWeaponAtTowerMessage(machine, new System.Collections.Generic.List<FireRequest> { heal }, TargetType.Player).Serialize());
        EngineHost.RunFrames(5);

        Assert.Equal(back.maxHealth, back.health);
        Assert.Equal(0f, health.GetRemaining(GameServer.PlayerId));
        GameServer.Send(NetworkEvent.ConfirmedKill, new IntPairData(GameServer.PlayerId + 1, GameServer.PlayerId).Serialize());
        EngineHost.RunFrames(5);
        Assert.DoesNotContain(NetworkEvent.HealSelf, GameServer.Received);
        Assert.Contains(NetworkEvent.PostFullHeal, GameServer.Received);
    }
}
