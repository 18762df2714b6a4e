/*
 * The cube types the game offers, as the cube catalog reads them: id, name, sprite, category,
 * weapon category, CPU rating, health, and whether the type is a pilot seat (the root a machine is
 * built from: the robot's seat, and the team base's core, which no player is offered). Every type fills one
 * cell and connects to its neighbours through all six faces. Its prefab is the placeholder of its
 * name, with the scripts every garage cube carries (its colour updater and collision check) and
 * the mesh that a battle's chunk combiner merges (and, but for chassis cubes, the darkener that
 * shows a battle's damage). Its battle version (simulationCube, kept switched off like a prefab)
 * carries the colour updater, mesh and darkener too, and the battle scripts: the wheel's carries a motorized, steering wheel, the tank track
 * its track on a wheel collider, the hover blade, thruster and aerofoil (with a placeholder flap)
 * theirs, the ski its ski on a wheel collider, the radar
 * its enemy radar, the pilot seat the alignment rectifier that rights the robot and the robot's headlight, the radar jammer its jammer and the laser cannon its instant-hit weapon with
 * placeholder effects and a turret (a child, which turns to the aim within the cube's frame); the
 * plasma launcher, rail gun (with its sound settings and the rail guns' charge timing) and nano beam
 * (with its beam) carry their weapons, each with such a turret.
 */
using UnityEngine;

internal static class CubeTypeList
{
    public static CubeTypeData[] Load()
    {
        return new CubeTypeData[]
        {
            Entry(CubeTypeID.StandardCubeID, "StandardCube", "Cube", CubeCategory.Chassis, WeaponCategory.NotAWeapon, 1, 100, false),
            Entry(2295832801, "PilotSeat", "PilotSeat", CubeCategory.Special, WeaponCategory.NotAWeapon, 1, 100, true),
            Entry(2295832802, "Wheel", "Wheel", CubeCategory.Driving, WeaponCategory.NotAWeapon, 3, 150, false),
            Entry(2295832803, "LaserCannon", "LaserCannon", CubeCategory.Hardware, WeaponCategory.LaserCannon, 5, 120, false),
            Entry(2295832804, "PlasmaLauncher", "PlasmaLauncher", CubeCategory.Hardware, WeaponCategory.PlasmaCannon, 6, 120, false),
            Entry(2295832805, "Radar", "Radar", CubeCategory.Special, WeaponCategory.NotAWeapon, 2, 100, false),
            Entry(2295832806, "RadarJammer", "RadarJammer", CubeCategory.Special, WeaponCategory.NotAWeapon, 2, 100, false),
            Entry(2295832830, "RailGun", "RailGun", CubeCategory.Hardware, WeaponCategory.RailGun, 6, 120, false),
            Entry(2295832831, "NanoBeam", "NanoBeam", CubeCategory.Hardware, WeaponCategory.NanoBeam, 5, 120, false),
            Entry(2295832810, "TankTrack", "TankTrack", CubeCategory.Driving, WeaponCategory.NotAWeapon, 4, 200, false),
            Entry(2295832811, "HoverBlade", "HoverBlade", CubeCategory.Driving, WeaponCategory.NotAWeapon, 3, 100, false),
            Entry(2295832812, "Thruster", "Thruster", CubeCategory.Driving, WeaponCategory.NotAWeapon, 3, 100, false),
            Entry(2295832813, "Aerofoil", "Aerofoil", CubeCategory.Driving, WeaponCategory.NotAWeapon, 3, 100, false),
            Entry(2295832814, "Ski", "Ski", CubeCategory.Driving, WeaponCategory.NotAWeapon, 3, 150, false),
            Inactive(Entry(2295832820, "TeamBase", "TeamBase", CubeCategory.Special, WeaponCategory.NotAWeapon, 0, 1000, true)),
        };
    }

    /* A type that no player is offered (the depot and the cube selector show only active ones). */
    static CubeTypeData Inactive(CubeTypeData type)
    {
        type.active = false;
        return type;
    }

    static CubeTypeData Entry(uint id, string name, string sprite, CubeCategory category, WeaponCategory weapon, uint cpu, int health, bool pilotSeat)
    {
        PersistentCubeData data = new PersistentCubeData();
        data.cubeType = new CubeTypeID(id);
        data.category = category;
        data.weaponCategory = weapon;
        data.cpuRating = cpu;
        data.health = health;
        data.pilotSeat = pilotSeat;
        Vector3[] faces = { Vector3.up, Vector3.down, Vector3.forward, Vector3.back, Vector3.right, Vector3.left };
        for (int i = 0; i < faces.Length; i++)
        {
            data.connectionPoints.Add(new ConnectionPoint(Vector3.zero, faces[i]));
        }

        CubeTypeData type = new CubeTypeData();
        type.name = name;
        type.spriteName = sprite;
        type.cubeData = data;
        type.prefab = Resources.Load<CubeInstance>(name).gameObject;
        GameObject battle = Resources.Load<GameObject>(name + "Simulation");
        type.prefab.GetComponent<CubeInstance>().simulationCube = battle;
        if (type.prefab.GetComponent<CubeColorUpdater>() == null)
        {
            battle.SetActive(false);
            battle.AddComponent<CubeColorUpdater>();
            battle.AddComponent<MeshFilter>();
            battle.AddComponent<MeshRenderer>();
            type.prefab.AddComponent<CubeColorUpdater>();
            type.prefab.AddComponent<Mothership.CubeCollisionCheck>();
            type.prefab.AddComponent<MeshFilter>();
            type.prefab.AddComponent<MeshRenderer>();
            if (category != CubeCategory.Chassis)
            {
                type.prefab.AddComponent<MachinePartDarkener>();
                battle.AddComponent<MachinePartDarkener>();
            }
            if (name == "Wheel")
            {
                battle.AddComponent<WheelCollider>();
                battle.AddComponent<WheelGraphics>();
                CubeWheel wheel = battle.AddComponent<CubeWheel>();
                wheel.motorized = true;
                wheel.steerable = true;
            }
            if (name == "TankTrack")
            {
                CubeTankTrack track = battle.AddComponent<CubeTankTrack>();
                track.centerCollider = battle.AddComponent<WheelCollider>();
                track.otherColliders = new WheelCollider[0];
                track.friction = new WheelFriction();
                battle.AddComponent<TankTrackGraphics>();
            }
            if (name == "HoverBlade")
            {
                battle.AddComponent<CubeHoverBlade>().thrustTransform = battle.transform;
            }
            if (name == "Thruster")
            {
                CubeJet jet = battle.AddComponent<CubeJet>();
                jet.ForceMagnitude = 50f;
                jet.MaxVelocity = 20f;
                jet.diminishingReturns = new DiminishingReturnsScalar();
                jet.jetParticleSystems = new ParticleSystem[0];
            }
            if (name == "Aerofoil")
            {
                CubeAerofoil aerofoil = battle.AddComponent<CubeAerofoil>();
                aerofoil.AerofoilTransform = battle.transform;
                aerofoil.flap = new GameObject(name + "Flap").transform;
                aerofoil.flap.parent = battle.transform;
                aerofoil.flapForceScalar = 1f;
                aerofoil.lateralForceScalar = 1f;
                aerofoil.liftAccel = 20f;
                aerofoil.maxLiftVelocity = 10f;
                aerofoil.optimumVelocity = 20f;
                aerofoil.bankingForce = 1f;
                aerofoil.angularDragMax = 1f;
                aerofoil.maxCarryingMass = 100f;
                aerofoil.flapSpeed = 3f;
                aerofoil.verticalDiminishingReturns = new DiminishingReturnsScalar();
                aerofoil.horizontalDiminishingReturns = new DiminishingReturnsScalar();
            }
            if (name == "Ski")
            {
                battle.AddComponent<WheelCollider>();
                battle.AddComponent<Simulation.SkiGraphics>();
                battle.AddComponent<Simulation.CubeSki>();
            }
            if (name == "PilotSeat")
            {
                CubeHAR rectifier = battle.AddComponent<CubeHAR>();
                rectifier.loopSFX = new ParticleSystem[0];
                rectifier.fireSFX = Effect(name + "RectifierFire");
                rectifier.maxMass = 1000f;
                rectifier.accel = 10f;
                rectifier.torqueNoWings = 20f;
                rectifier.torqueWithWings = 10f;
                battle.AddComponent<Simulation.HeadLightSwitch>().light = battle.AddComponent<Light>();
            }
            if (name == "Radar")
            {
                CubeEnemyRadar radar = battle.AddComponent<CubeEnemyRadar>();
                radar.horizTrans = battle.transform;
                radar.vertTrans = battle.transform;
                radar.indicators = new GameObject[0];
            }
            if (name == "RadarJammer")
            {
                battle.AddComponent<CubeRadarJammer>().top = battle.transform;
            }
            if (weapon == WeaponCategory.LaserCannon)
            {
                GameObject projectile = Resources.Load<InstantProjectile>(name + "Projectile").gameObject;
                projectile.AddComponent<MeshRenderer>();
                GameObject projectile_E = Resources.Load<InstantProjectile>(name + "Projectile_E").gameObject;
                projectile_E.AddComponent<MeshRenderer>();
                InstantProjectileWeapon laser = Weapon<InstantProjectileWeapon>(battle, name, projectile, projectile_E);
                laser._SuccessfulImpactShieldsPrefab = Effect(name + "ShieldHit");
                laser._SuccessfulImpactShieldsPrefab_E = Effect(name + "ShieldHit_E");
                laser.ImpactSelfPrefab = Effect(name + "SelfImpact");
            }
            if (weapon == WeaponCategory.PlasmaCannon)
            {
                PlasmaCannon plasma = Weapon<PlasmaCannon>(battle, name, Effect(name + "Projectile"), Effect(name + "Projectile_E"));
                plasma.HitSelfPrefab = Effect(name + "SelfHit");
                plasma.SecondaryImpactPrefab = Effect(name + "Blast");
                plasma.SecondaryImpactPrefab_E = Effect(name + "Blast_E");
                plasma.SecondaryImpactElectroplatePrefab = Effect(name + "ElectroplateBlast");
                plasma.SecondaryImpactElectroplatePrefab_E = Effect(name + "ElectroplateBlast_E");
                plasma.explosionRadius = 3f;
                plasma.maxTime = 3f;
            }
            if (weapon == WeaponCategory.RailGun)
            {
                RailGun rail = Weapon<RailGun>(battle, name, Shot(name + "Projectile"), Shot(name + "Projectile_E"));
                rail.SuccessfulImpactElectroplatePrefab = Effect(name + "ElectroplateHit");
                rail.SuccessfulImpactElectroplatePrefab_E = Effect(name + "ElectroplateHit_E");
                rail.ImpactSelfPrefab = Effect(name + "SelfImpact");
                rail.chargingPrefab = Effect(name + "Charging");
                rail.chargedPrefab = Effect(name + "Charged");
                battle.AddComponent<RailGunAudioSettings>();
                // the rail guns' fire timing: how long each gun in turn charges, recharges after a shot, and the delay between shots
                FireTimingController.SetChargeTimes(new float[] { 1f, 0.5f, 0.5f, 0.5f });
                FireTimingController.SetRechargeTimes(new float[] { 1f, 1f, 1f, 1f });
                FireTimingController.SetFireDelay(0.25f);
            }
            if (weapon == WeaponCategory.NanoBeam)
            {
                Simulation.NanoBeam beam = Weapon<Simulation.NanoBeam>(battle, name, Effect(name + "Projectile"), Effect(name + "Projectile_E"));
                beam.beamStats = new BeamStats();
                beam.beamStats.damagePerSecond = 50;
                beam.beamStats.healPerSecond = 50;
                beam.beamEffects = new BeamEffects();
                beam.beamEffects.BeamPrefab = Beam(name + "Beam");
                beam.beamEffects.BeamPrefab_E = Beam(name + "Beam_E");
                beam.beamEffects.SuccessfulImpactPrefab = Effect(name + "Hit");
                beam.beamEffects.SuccessfulImpactPrefab_E = Effect(name + "Hit_E");
                beam.beamEffects.SuccessfulHealPrefab = Effect(name + "Heal");
                beam.beamEffects.SuccessfulHealPrefab_E = Effect(name + "Heal_E");
                beam.beamEffects.HitSelf = Effect(name + "SelfHit");
                beam.beamEffects.ImpactDust = Effect(name + "Dust");
                beam.beamEffects.MuzzleFlashPrefab = Effect(name + "MuzzleFlash");
                beam.beamEffects.MuzzleFlashPrefab_E = Effect(name + "MuzzleFlash_E");
                beam.beamEffects.MuzzleFlashAttackPrefab = Effect(name + "AttackFlash");
                beam.beamEffects.MuzzleFlashAttackPrefab_E = Effect(name + "AttackFlash_E");
            }
        }
        return type;
    }

    /* A weapon's effect prefab: the placeholder of its name, with the particles it plays. */
    static GameObject Effect(string name)
    {
        return Resources.Load<ParticleSystem>(name).gameObject;
    }

    /* A weapon's battle script of the given kind, with its stats, a turret like the laser
       cannon's, its shot and its placeholder effects (and the enemy's versions). */
    static T Weapon<T>(GameObject battle, string name, GameObject projectile, GameObject projectile_E) where T : BaseWeapon
    {
        T weapon = battle.AddComponent<T>();
        weapon.WeaponStats = new WeaponInfo();
        weapon.Accuracy = new WeaponAccuracy();
        weapon.MoveLimits = new WeaponMoveLimits();
        weapon.Effects = new WeaponEffects();
        weapon.Effects.MuzzleFlashLocation = battle.transform;
        weapon.Effects.MuzzleFlashPrefab = Effect(name + "MuzzleFlash");
        weapon.Effects.MuzzleFlashPrefab_E = Effect(name + "MuzzleFlash_E");
        weapon.HorizontalTransform = new GameObject(name + "Turret").transform;
        weapon.HorizontalTransform.parent = battle.transform;
        weapon.VerticalTransform = weapon.HorizontalTransform;
        weapon.hitEffects.projectilePrefab = projectile;
        weapon.hitEffects.projectilePrefab_E = projectile_E;
        weapon.hitEffects.successfulImpactPrefab = Effect(name + "Hit");
        weapon.hitEffects.successfulImpactPrefab_E = Effect(name + "Hit_E");
        weapon.hitEffects.impactPrefab = Effect(name + "Impact");
        weapon.hitEffects.protoniumHitPrefab = Effect(name + "ProtoniumHit");
        weapon.hitEffects.protoniumHitPrefab_E = Effect(name + "ProtoniumHit_E");
        weapon.hitEffects.fusionShieldHitPrefab = Effect(name + "FusionShieldHit");
        weapon.hitEffects.fusionShieldHitPrefab_E = Effect(name + "FusionShieldHit_E");
        return weapon;
    }

    /* A rail gun's shot: its smoke and its beam, which fade within a second. */
    static GameObject Shot(string name)
    {
        RailGunProjectile shot = Resources.Load<RailGunProjectile>(name);
        shot.smoke = Mesh(shot.transform, name + "Smoke");
        shot.beam = Mesh(shot.transform, name + "Beam");
        shot.lifeTime = 1f;
        shot.beamLifeTime = 0.5f;
        return shot.gameObject;
    }

    /* A nano beam's beam: its laser, shown while it hits nothing, and its attacking beam with
       smoke. */
    static GameObject Beam(string name)
    {
        Simulation.NanoBeamGfxController gfx = Resources.Load<Simulation.NanoBeamGfxController>(name);
        gfx.NormalBeam = Resources.Load<Simulation.NanoBeamLaserGfx>(name + "Laser");
        gfx.NormalBeam.beam = gfx.NormalBeam.transform;
        gfx.NormalBeam.transform.parent = gfx.transform;
        gfx.AttackingBeam = Resources.Load<Simulation.NanoBeamGfx>(name + "Attack");
        gfx.AttackingBeam.smoke = Mesh(gfx.AttackingBeam.transform, name + "Smoke");
        gfx.AttackingBeam.beam = Mesh(gfx.AttackingBeam.transform, name + "AttackBeam");
        gfx.AttackingBeam.transform.parent = gfx.transform;
        return gfx.gameObject;
    }

    /* A mesh with its material under the given parent. */
    static Transform Mesh(Transform parent, string name)
    {
        MeshRenderer mesh = Resources.Load<MeshRenderer>(name);
        mesh.material = Resources.Load<Material>(name);
        mesh.transform.parent = parent;
        return mesh.transform;
    }
}
