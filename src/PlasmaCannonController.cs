/*
 * Runs a charged plasma weapon. Each shot is a pooled projectile, and when that projectile reports
 * where it landed, ResolveHits turns the landing into damage for players, team bases and fusion
 * towers, then plays effects and audio. ReadConfig copies the weapon config into fields during
 * construction. Setup must then run so the pool holds the projectile and effect prefabs before
 * SpawnProjectile or PlayImpactEffects draws from it. Damage and blast radius are shared state
 * that overclock changes rescale. The direct hit and the radial scan are merged into one
 * per-target list, so a target appears once per shot with the higher of its damage values.
 */
using System.Collections.Generic;
using UnityEngine;
using static TargetScanner;

internal sealed class PlasmaCannonController : WeaponController
{

    internal string ChargeSoundPath;
    internal string ChargeFinishedSound;
    internal string AudioProjectileTrail;
    internal string FailedFireSound;
    internal float BlastScale;

    internal SecondPlasmaShot SecondaryShot;

    AudioEventPlayer audioPlayer;

    /// <summary>
    /// Damage dealt at the very edge of the blast. CollectBlastHits interpolates linearly from this
    /// value at the edge up to currentDamage at the centre.
    /// </summary>
    int damageAtEdge;
    /// <summary>
    /// Flight time after which a shot counts as fully charged. Shorter flights shrink the blast
    /// radius in ResolveHits, and a value of zero or less turns that shrinking off.
    /// </summary>
    float timeToFullDamage;

    float explosionRadius;
    /// <summary>
    /// Base damage and radius after overclock scaling. They start at the config values and are
    /// replaced whenever OnOverclockLevelChanged runs.
    /// </summary>
    int currentDamage;
    float currentRadius;
    /// <summary>
    /// Fraction of the radius a shot gets at zero flight time. ReadConfig clamps it to the range 0
    /// to 1.
    /// </summary>
    float startingRadiusScale;

    /// <summary>
    /// Stays true for as long as fire is held or queued in Tick, so the failed-fire sound plays at
    /// most once per press instead of on every tick.
    /// </summary>
    bool failedFireGranted;

    /// <summary>
    /// Effect used when the shot strikes the firing ship itself and no target.
    /// </summary>
    GameObject hitSelfPrefab;

    //Hit FX
    GameObject impactSecondary_cubePrefab;
    /// <summary>
    /// The _E prefabs are used in place of the plain ones when this weapon belongs to an enemy.
    /// </summary>
    GameObject impactSecondary_cubePrefab_E;
    GameObject impactSecondary_electroplatePrefab;
    GameObject impactSecondary_electroplatePrefab_E;

    int shotIndex;
    /// <summary>
    /// Both limits mean no limit until ReadConfig copies the config values in.
    /// </summary>
    float _maxRange = float.MaxValue;
    float _maxTime = float.MaxValue;

    //pass in the PlasmaCannon config from the ship config
    internal PlasmaCannonController(AudioEventPlayer audioEventPlayer, PlasmaCannon config) : base(config)
    {
        audioPlayer = audioEventPlayer;
        // ReadConfig reads _hitInfo, which belongs to the base class, so it has to run here, after
        // the base constructor has set it.
        ReadConfig(config);
    }

    internal int GetShotIndex()
    {
        return shotIndex;
    }

    internal float GetMaxRange()
    {
        return _maxRange;
    }

    internal float GetMaxTime()
    {
        return _maxTime;
    }

    void ReadConfig(PlasmaCannon config)
    {
        _hitEffects = config.hitEffects;
        hitSelfPrefab = config.HitSelfPrefab;

        impactSecondary_cubePrefab = config.SecondaryImpactPrefab;
        impactSecondary_cubePrefab_E = config.SecondaryImpactPrefab_E;
        impactSecondary_electroplatePrefab = config.SecondaryImpactElectroplatePrefab;
        impactSecondary_electroplatePrefab_E = config.SecondaryImpactElectroplatePrefab_E;
        damageAtEdge = config.damageAtEdge;

        _maxRange = config.maxRange;
        _maxTime = config.maxTime;
        timeToFullDamage = config.timeToFullDamage;
        explosionRadius = config.explosionRadius;
        // Starting damage is the weapon's listed damage, and the starting radius is the config
        // radius; overclock can later replace both.
        currentDamage = _hitInfo.DamageInflicted;
        currentRadius = explosionRadius;
        // The clamp keeps the interpolation in ResolveHits between this fraction of the radius and
        // the full radius.
        startingRadiusScale = Mathf.Clamp01(config.startingRadiusScale);
        ChargeSoundPath = config.chargeSound;
        ChargeFinishedSound = config.chargeFinishedSound;
        AudioProjectileTrail = config.Effects.AudioProjectileTrail;
        FailedFireSound = config.failedFireSound;

        SecondaryShot = config.secondPlasmaShot;
    }

    internal void Setup(PlasmaCannon config)
    {
        // Activate has to come before PreallocateEffects so the pooled objects exist before the
        // first shot or impact needs them.
        Activate(config);
        PreallocateEffects();
    }

    internal override void OnOverclockLevelChanged(OverclockerLevelData levelData)
    {
        // Radius and damage scale by the same plasmaBlastRadius factor, always from the config
        // base values and never from the current ones, so repeated level changes don't compound.
        // For example, a factor of 1.5 with radius 4 and damage 100 gives radius 6 and damage 150.
        currentRadius = levelData.plasmaBlastRadius * explosionRadius;
        currentDamage = Mathf.CeilToInt(levelData.plasmaBlastRadius * _hitInfo.DamageInflicted);
    }

    void PreallocateEffects()
    {
        PreallocateMuzzleFlash();

        // Only the prefab set for the owner's side is preallocated, one object each, while the
        // self-hit effect is shared by both sides.
        if (!_isEnemy)
        {
            // Projectile prefabs use ConfigureProjectile, which also attaches the
            // PlasmaCannonProjectile component when the pool creates the object.
            _pool.Preallocate(_hitEffects.projectilePrefab, 1, ConfigureProjectile);
            _pool.Preallocate(_hitEffects.successfulImpactPrefab, 1, ConfigureEffect);
            _pool.Preallocate(_hitEffects.protoniumHitPrefab, 1, ConfigureEffect);
            _pool.Preallocate(_hitEffects.fusionShieldHitPrefab, 1, ConfigureEffect);
        }
        else
        {
            _pool.Preallocate(_hitEffects.projectilePrefab_E, 1, ConfigureProjectile);
            _pool.Preallocate(_hitEffects.successfulImpactPrefab_E, 1, ConfigureEffect);
            _pool.Preallocate(_hitEffects.protoniumHitPrefab_E, 1, ConfigureEffect);
            _pool.Preallocate(_hitEffects.fusionShieldHitPrefab_E, 1, ConfigureEffect);
        }

        _pool.Preallocate(hitSelfPrefab, 1, ConfigureEffect);
    }

    void ConfigureProjectile(GameObject projectileObject)
    {
        // Pooled objects start inactive, and SpawnProjectile or the effect code activates them on
        // use.
        projectileObject.SetActive(false);

        // The recycler is handed the pool so the object can return itself to it.
        AutoRecycleBehaviour recycle = projectileObject.AddComponent<AutoRecycleBehaviour>();
        recycle.SetPool(_pool);

        projectileObject.AddComponent<PlasmaCannonProjectile>();
    }

    void ConfigureEffect(GameObject effectObject)
    {
        effectObject.SetActive(false);

        AutoRecycleBehaviour recycle = effectObject.AddComponent<AutoRecycleBehaviour>();
        recycle.SetPool(_pool);
    }

    /// <summary>
    /// Fires one shot. It spawns this player's projectile with recoil, shakes the camera only when
    /// the weapon is local, starts the charge sound, sends the muzzle effect and raises the hit
    /// event for the current target.
    /// </summary>
    internal override void Simulate()
    {
        Vector3 muzzlePosition = GetMuzzlePosition();
        Vector3 firingDirection = GetSpreadDirection(VerticalTransform.forward);

        SpawnProjectile(true, muzzlePosition, firingDirection, true, _isLocal);

        StartChargeAudio();
        SendFireEffect(muzzlePosition, firingDirection, _abilityIndex);
        RaiseHit(TargetId);
    }

    void SendFireEffect(Vector3 position, Vector3 direction, int index)
    {
        // Muzzle position, direction, ability slot and player id are packed into a snapshot, and
        // the built command receives that snapshot before it executes.
        TransformSnapshot snapshot = new TransformSnapshot(position, direction, index, GetPlayerId());
        FireWeaponEffectCommand command = GetContainerBuilder().Build<FireWeaponEffectCommand>();
        command.Inject(snapshot);
        command.Execute();
    }

    internal void ResolveHits(bool hitTarget, bool hitSelf, bool hitAlly, bool targetDestroyed, Byte3 cubePosition, int targetId, Vector3 launchPosition, Vector3 hitPosition, Vector3 hitNormal, float flightTime, ChunkStorage targetStorage, TargetType targetType)
    {
        // Nothing is resolved when the weapon has no owning player object.
        if (_weaponPlayer == null)
            return;

        // chargeRatio works out to flightTime divided by timeToFullDamage, capped at 1. For
        // example, with a full charge time of 2 and a flight time of 0.5 it becomes 1 - (1.5 / 2)
        // = 0.25.
        float chargeRatio = 1f;
        if(timeToFullDamage > 0f && flightTime < timeToFullDamage)
            chargeRatio = 1f - Mathf.Clamp01((timeToFullDamage - flightTime) / timeToFullDamage);

        // The radius scale runs linearly from startingRadiusScale to 1. With a start of 0.4 and a
        // ratio of 0.25, scale = 0.4 + 0.6 * 0.25 = 0.55, so a current radius of 10 gives a blast
        // of 5.5.
        float scale = startingRadiusScale + (1f - startingRadiusScale) * chargeRatio;
        float blastRadius = currentRadius * scale;

        List<TargetHit> playerHits = new List<TargetHit>();
        List<TargetHit> teamBaseHits = new List<TargetHit>();
        List<TargetHit> fusionTowerHits = new List<TargetHit>();

        // The direct hit is collected first so the blast scan can raise its damage but never lower
        // it. Self hits and ally hits are folded into one exclusion flag.
        CollectDirectHit(ref playerHits, ref teamBaseHits, ref fusionTowerHits, hitTarget, targetDestroyed, hitSelf || hitAlly, cubePosition, targetId, targetStorage, targetType);
        // The blast scan is centred on the impact point, uses the charge-scaled radius and
        // replaces all three lists with merged ones.
        CollectBlastHits(ref playerHits, ref teamBaseHits, ref fusionTowerHits, hitPosition, blastRadius);

        // Starts at the impact point. Each target type that produced requests overwrites it below
        // with the world position of its first sorted request, so when several types did, fusion
        // towers win over team bases and team bases win over players.
        Vector3 explosionOrigin = hitPosition;

        List<FireRequest> playerRequests = new List<FireRequest>();
        List<FireRequest> teamBaseRequests = new List<FireRequest>();
        List<FireRequest> fusionTowerRequests = new List<FireRequest>();

        bool hitPlayers = false;
        bool hitTeamBases = false;
        bool hitFusionTowers = false;
        // Ends up as the first hit of the last non-empty list. PlayImpactEffects uses it to attach
        // the effect and to choose the electroplate variants.
        CubeData hitSource = null;

        if (playerHits.Count > 0)
        {
            hitPlayers = true;
            hitSource = playerHits[0].Source;

            // For each hit, the damage system spreads the damage over cubes using the target's
            // chunk storage and rigidbody. Only a target with at least one damaged cube adds
            // requests to the list.
            for(int i = 0; i < playerHits.Count; i++)
            {
                TargetHit playerHit = playerHits[i];

                ChunkStorage playerStorage = GetShotSpawner().GetStorage(TargetType.Player, playerHit.TargetId);
                Rigidbody playerRigidbody = GetMountController().GetRigidbody(TargetType.Player, playerHit.TargetId);

                Dictionary<CubeData, int> playerDamage = GetDamageSystem().CalculateDamage(playerHit.Source, playerHit.Damage,
                                                                        _hitInfo.DamageRatioPassedToChasis,
                                                                        _hitInfo.DamageRatioConducted,
                                                                        _hitInfo.ProtoniumDamageScale,
                                                                        playerStorage,
                                                                        playerRigidbody,
                                                                        TargetType.Player);

                if(playerDamage.Count > 0){
                    GetDamageSystem().QueueDamage(playerHit.TargetId, playerDamage, ref playerRequests, TargetType.Player, playerStorage);
                }
            }
        }

        // Team bases go through the same steps as players, using team-base storage and
        // rigidbodies.
        if (teamBaseHits.Count > 0)
        {
            hitTeamBases = true;
            hitSource = teamBaseHits[0].Source;

            for (int i = 0; i < teamBaseHits.Count; i++)
            {
                TargetHit teamBaseHit = teamBaseHits[i];

                ChunkStorage teamBaseStorage = GetShotSpawner().GetStorage(TargetType.TeamBase, teamBaseHit.TargetId);
                Rigidbody teamBaseRigidbody = GetMountController().GetRigidbody(TargetType.TeamBase, teamBaseHit.TargetId);

                Dictionary<CubeData, int> teamBaseDamage = GetDamageSystem().CalculateDamage(teamBaseHit.Source, teamBaseHit.Damage,
                                                                        _hitInfo.DamageRatioPassedToChasis,
                                                                        _hitInfo.DamageRatioConducted,
                                                                        _hitInfo.ProtoniumDamageScale,
                                                                        teamBaseStorage,
                                                                        teamBaseRigidbody,
                                                                        TargetType.TeamBase);

                if (teamBaseDamage.Count > 0)
                {
                    GetDamageSystem().QueueDamage(teamBaseHit.TargetId, teamBaseDamage, ref teamBaseRequests, TargetType.TeamBase, teamBaseStorage);
                }
            }
        }

        // Fusion towers go through the same steps, using fusion-tower storage and rigidbodies.
        if (fusionTowerHits.Count > 0)
        {
            hitFusionTowers = true;
            hitSource = fusionTowerHits[0].Source;

            for (int i = 0; i < fusionTowerHits.Count; i++)
            {
                TargetHit fusionTowerHit = fusionTowerHits[i];

                ChunkStorage fusionTowerStorage = GetShotSpawner().GetStorage(TargetType.FusionTower, fusionTowerHit.TargetId);
                Rigidbody fusionTowerRigidbody = GetMountController().GetRigidbody(TargetType.FusionTower, fusionTowerHit.TargetId);

                Dictionary<CubeData, int> fusionTowerDamage = GetDamageSystem().CalculateDamage(fusionTowerHit.Source, fusionTowerHit.Damage,
                                                                        _hitInfo.DamageRatioPassedToChasis,
                                                                        _hitInfo.DamageRatioConducted,
                                                                        _hitInfo.ProtoniumDamageScale,
                                                                        fusionTowerStorage,
                                                                        fusionTowerRigidbody,
                                                                        TargetType.FusionTower);

                if (fusionTowerDamage.Count > 0)
                {
                    GetDamageSystem().QueueDamage(fusionTowerHit.TargetId, fusionTowerDamage, ref fusionTowerRequests, TargetType.FusionTower, fusionTowerStorage);
                }
            }
        }

        if (playerRequests.Count > 0)
        {
            // Requests are sorted first so the first one sets the explosion origin. The offset
            // from that cube to the impact point travels with the timed effect.
            SortByDistance(ref playerRequests);
            Rigidbody playerRigidbody = GetMountController().GetRigidbody(TargetType.Player, playerRequests[0].targetId);
            explosionOrigin = VoxelMath.GetWorldPosition(playerRequests[0].gridPosition, playerRigidbody, TargetType.Player);

            Vector3 playerOffset = hitPosition - explosionOrigin;
            TimedEffectSource result = new TimedEffectSource(launchPosition, hitPosition, playerOffset, _abilityIndex, GetPlayerId(), playerRequests, GameTime.GetTime());

            ApplyHitToTarget(TargetType.Player, result);
        }
        if (teamBaseRequests.Count > 0)
        {
            SortByDistance(ref teamBaseRequests);
            Rigidbody teamBaseRigidbody = GetMountController().GetRigidbody(TargetType.TeamBase, teamBaseRequests[0].targetId);
            explosionOrigin = VoxelMath.GetWorldPosition(teamBaseRequests[0].gridPosition, teamBaseRigidbody, TargetType.TeamBase);

            Vector3 teamBaseOffset = hitPosition - explosionOrigin;
            TimedEffectSource result = new TimedEffectSource(launchPosition, hitPosition, teamBaseOffset, _abilityIndex, GetPlayerId(), teamBaseRequests, GameTime.GetTime());

            ApplyHitToTarget(TargetType.TeamBase, result);
        }
        if (fusionTowerRequests.Count > 0)
        {
            SortByDistance(ref fusionTowerRequests);
            Rigidbody fusionTowerRigidbody = GetMountController().GetRigidbody(TargetType.FusionTower, fusionTowerRequests[0].targetId);
            explosionOrigin = VoxelMath.GetWorldPosition(fusionTowerRequests[0].gridPosition, fusionTowerRigidbody, TargetType.FusionTower);

            Vector3 fusionTowerOffset = hitPosition - explosionOrigin;
            TimedEffectSource result = new TimedEffectSource(launchPosition, hitPosition, fusionTowerOffset, _abilityIndex, GetPlayerId(), fusionTowerRequests, GameTime.GetTime());

            ApplyHitToTarget(TargetType.FusionTower, result);
        }

        // This runs only when all three hit lists were empty, not merely when no damage requests
        // came out of them.
        if (!hitPlayers && !hitTeamBases && !hitFusionTowers)
        {
            //Hitting nothing
            NoHitEffectsCommand noHitEffectsCommand = GetContainerBuilder().Build<NoHitEffectsCommand>(hitPosition, true, this, _abilityIndex, hitSelf, targetType);
            noHitEffectsCommand.Execute();
        }

        // Impact effects run in every case. Here hitAny means some hit list was non-empty, even
        // when its damage produced no requests.
        PlayImpactEffects(hitPosition, explosionOrigin, hitNormal, hitPlayers || hitTeamBases || hitFusionTowers, hitSelf, hitSource, targetType);
    }

    void CollectDirectHit(
        ref List<TargetHit> playerHits,
        ref List<TargetHit> teamBaseHits,
        ref List<TargetHit> fusionTowerHits,
        bool hitTarget,
        bool targetDestroyed,
        bool excluded,
        Byte3 cubePosition,
        int targetId,
        ChunkStorage targetStorage,
        TargetType targetType
    ){
        // The struck target is added at full current damage, with the cube found at the hit grid
        // position as its source. It is skipped when nothing was hit, when the hit was on self or
        // an ally, or when the target was already destroyed. Target types other than the three are
        // dropped.
        if (hitTarget && !excluded && !targetDestroyed)
        {
            TargetHit hit = new TargetHit();
            hit.TargetId = targetId;
            hit.Damage = currentDamage;
            hit.Source = BoundsUtility.FindCube(cubePosition, targetStorage);

            if (targetType == TargetType.Player) playerHits.Add(hit);
            else if (targetType == TargetType.TeamBase) teamBaseHits.Add(hit);
            else if (targetType == TargetType.FusionTower) fusionTowerHits.Add(hit);
        }
    }

    void CollectBlastHits(
        ref List<TargetHit> playerHits,
        ref List<TargetHit> teamBaseHits,
        ref List<TargetHit> fusionTowerHits,
        Vector3 origin,
        float radius
    ){
        // The scan looks for every target within radius of origin and returns one result per
        // target, with a distance and a cube.
        ScanQuery query = new ScanQuery();
        query.Origin = origin;
        query.Radius = radius;

        ScanServices services = new ScanServices();
        services.targetRegistry = GetTargetingSystem();
        services.rigidbodyRegistry = GetMountController();
        services.fieldLookup = GetShotSpawner();

        ScanResults results = new ScanResults();
        TargetScanner.ScanTargets(query, services, ref results);

        Dictionary<int, TargetHit> playerTempList = new Dictionary<int, TargetHit>();

        // The direct hits are seeded first so the merge below can compare against them.
        // Dictionary.Add throws if the same id appears twice in a list.
        for (int i = 0; i < playerHits.Count; i++)
        {
            playerTempList.Add(playerHits[i].TargetId, playerHits[i]);
        }

        foreach (KeyValuePair<int, ScanResult> playerKvp in results.nearestPlayers)
        {

            int slotId = playerKvp.Key;

            // The player scan key is a slot id. The destroyed check uses the fleet slot that
            // GetAudioPlayer maps from that key, while team bases and towers pass their key
            // directly.
            int fleetSlot = GetAudioPlayer().GetFleetSlot(TargetType.Player, slotId);

            bool shipAlreadyDestroyed = GetImpactSpawner().IsDestroyed(TargetType.Player, fleetSlot);
            if (shipAlreadyDestroyed) continue;


            // Linear falloff is 1 at the centre and 0 at currentRadius. For example, currentDamage
            // 200, damageAtEdge 50, radius 10 and distance 4 give a falloff of 0.6 and damage of
            // ceil(50 + 0.6 * 150) = 140.
            float falloff = 1f - (playerKvp.Value.Distance / currentRadius);
            int damageToApply = Mathf.CeilToInt(damageAtEdge + falloff * (currentDamage - damageAtEdge));

            // A target not seen before is added. An existing one, such as the direct hit, takes
            // the blast damage and its cube only when the blast damage is higher.
            if (!playerTempList.ContainsKey(slotId))
            {
                //Its new, never hit b4
                TargetHit hit = new TargetHit();
                hit.TargetId = slotId;
                hit.Damage = damageToApply;
                hit.Source = playerKvp.Value.Cube;
                playerTempList[slotId] = hit;
            }
            else if (playerTempList[slotId].Damage < damageToApply)
            {
                //We need to see if it needs updating
                playerTempList[slotId].Damage = damageToApply;
                playerTempList[slotId].Source = playerKvp.Value.Cube;
            }
        }

        Dictionary<int, TargetHit> teamBaseTempList = new Dictionary<int, TargetHit>();

        for (int i = 0; i < teamBaseHits.Count; i++)
        {
            teamBaseTempList.Add(teamBaseHits[i].TargetId, teamBaseHits[i]);
        }

        foreach (KeyValuePair<int, ScanResult> teamBaseKvp in results.teamBases)
        {
            int teamBaseId = teamBaseKvp.Key;

            bool alreadyDestroyed = GetImpactSpawner().IsDestroyed(TargetType.TeamBase, teamBaseId);
            if (alreadyDestroyed) continue;

            // Team bases use the same falloff as players and are keyed by their own id.
            float falloff = 1f - (teamBaseKvp.Value.Distance / currentRadius);
            int damageToApply = Mathf.CeilToInt(damageAtEdge + falloff * (currentDamage - damageAtEdge));

            if (!teamBaseTempList.ContainsKey(teamBaseId))
            {
                //Its new, never hit b4
                TargetHit hit = new TargetHit();
                hit.TargetId = teamBaseId;
                hit.Damage = damageToApply;
                hit.Source = teamBaseKvp.Value.Cube;
                teamBaseTempList[teamBaseId] = hit;
            }
            else if (teamBaseTempList[teamBaseId].Damage < damageToApply)
            {
                //We need to see if it needs updating
                teamBaseTempList[teamBaseId].Damage = damageToApply;
                teamBaseTempList[teamBaseId].Source = teamBaseKvp.Value.Cube;
            }
        }

        Dictionary<int, TargetHit> fusionTowerTempList = new Dictionary<int, TargetHit>();

        for (int i = 0; i < fusionTowerHits.Count; i++)
        {
            fusionTowerTempList.Add(fusionTowerHits[i].TargetId, fusionTowerHits[i]);
        }

        foreach (KeyValuePair<int, ScanResult> towerKvp in results.fusionTowers)
        {

            int slotId = towerKvp.Key;

            bool alreadyDestroyed = GetImpactSpawner().IsDestroyed(TargetType.FusionTower, slotId);
            if (alreadyDestroyed) continue;

            float dist = towerKvp.Value.Distance;
            // Towers use the same falloff formula as players and team bases.
            float falloff = 1f - (dist / currentRadius);
            int damageToApply = Mathf.CeilToInt(damageAtEdge + falloff * (currentDamage - damageAtEdge));

            if (!fusionTowerTempList.ContainsKey(slotId))
            {
                //Its new, never hit b4
                TargetHit hit = new TargetHit();
                hit.TargetId = slotId;
                hit.Damage = damageToApply;
                hit.Source = towerKvp.Value.Cube;
                fusionTowerTempList[slotId] = hit;
            }
            else if (fusionTowerTempList[slotId].Damage < damageToApply)
            {
                //We need to see if it needs updating
                fusionTowerTempList[slotId].Damage = damageToApply;
                fusionTowerTempList[slotId].Source = towerKvp.Value.Cube;
            }
        }

        // Copy over all the updated data to the list
        playerHits = new List<TargetHit>(playerTempList.Values);
        // Because the parameters are passed by ref, the rebuilt lists replace the caller's lists.
        // Their order follows the dictionaries, not distance.
        teamBaseHits = new List<TargetHit>(teamBaseTempList.Values);
        fusionTowerHits = new List<TargetHit>(fusionTowerTempList.Values);
    }

    internal void SpawnProjectile(bool isOwnShot, Vector3 origin, Vector3 direction, bool applyRecoil, bool shakeCamera)
    {
        GameObject plasmaCannonShot;
        if (_isEnemy)
        {
            // The pool hands out the projectile prefab for the owner's side, and Preallocate has
            // placed one of each in advance.
            plasmaCannonShot = _pool.Use(_hitEffects.projectilePrefab_E);
        }
        else
        {
            plasmaCannonShot = _pool.Use(_hitEffects.projectilePrefab);
        }

        plasmaCannonShot.SetActive(true);

        ParticleSystem ps = plasmaCannonShot.GetComponentInChildren<ParticleSystem>();
        // Restarting the simulation at time zero resets a reused particle system before it plays
        // again, so it does not carry on from its last run.
        ps.Simulate(0, true, true);
        ps.Play(true);// Fire start particle

        PlasmaCannonProjectile projectile = plasmaCannonShot.GetComponent<PlasmaCannonProjectile>();

        // This covers a pooled object that was not created through ConfigureProjectile.
        if (projectile == null)
        {
            projectile = plasmaCannonShot.AddComponent<PlasmaCannonProjectile>();
        }

        // The projectile gets a velocity of direction times ProjectileSpeed, along with this
        // controller and the shared services.
        projectile.Init(isOwnShot, origin, direction * _hitInfo.ProjectileSpeed, this, GetTargetingSystem(), GetTargetSelector(), GetAudioPlayer(), GetShotSpawner(), _isEnemy, TargetId, AudioProjectileTrail, _isBot);

        if (applyRecoil) ApplyRecoil();
        if (shakeCamera) ShakeCamera();

        Fire();
        PlayFireAudio();
    }

    internal void PlayImpactEffects(Vector3 hitPosition, Vector3 explosionOrigin, Vector3 hitNormal, bool hitAny, bool hitSelf, CubeData hitSource, TargetType targetType)
    {
        TickShotCooldown(hitAny);
        SetAttachment(hitSource);

        Quaternion quat = Quaternion.identity;
        // The rotation points the effect's up axis along the surface normal. Vector3.up is
        // excluded because its cross product with up is a zero vector, which LookRotation cannot
        // use, and identity already points up.
        if (!hitNormal.Equals(Vector3.up))
        {
            Vector3 vector3_Up = Vector3.Cross(hitNormal, Vector3.up);
            quat = Quaternion.LookRotation(vector3_Up, hitNormal);
        }

        GameObject hitPos = null;
        GameObject hitMultiPos = null;

        // A self hit with no target shows only the self-hit effect, and shows nothing when
        // _skipSelfHitEffect is set. Otherwise the impact prefab and an optional multi-hit prefab
        // are both taken from the pool.
        if (hitSelf && !hitAny)
        {
            if (!_skipSelfHitEffect)
                hitPos = _pool.Use(hitSelfPrefab);
        }
        else
        {
            hitPos = _pool.Use(GetImpactPrefab(targetType, _isEnemy));
            hitMultiPos = GetHitPrefab(targetType, _isEnemy);

            if(hitMultiPos != null)
                hitMultiPos = _pool.Use(hitMultiPos);
        }

        //Set the parent we'll use for the soundemitter
        GameObject soundParent = null;

        // The sound follows the impact effect object when there is one, and falls back to the
        // owner's ship when there is not.
        if (hitPos != null)
        {
            ShowHitEffect(hitPosition, quat, hitPos);

            soundParent = hitPos;
        }
        else
        {
            //If the hit prefab is null, we need to set the sound emitter to be attached to the parent ship
            soundParent = _weaponPlayer.gameObject;
        }

        if (hitMultiPos != null)
        {
            ShowHitEffect(hitPosition, quat, hitMultiPos);
        }

        // The secondary impact plays only for a real target hit that is not a self hit.
        if (hitAny && !hitSelf)
        {
            PlaySecondaryImpact(hitPosition, explosionOrigin, hitSource, soundParent);
        }

        //play the hit sound
        PlayImpactAudio(soundParent, hitSource, targetType);
    }

    void PlaySecondaryImpact(Vector3 hitPosition, Vector3 explosionOrigin, CubeData hitSource, GameObject soundParent3d)
    {
        GameObject impactSystem = null;

        bool isElectroplateImpactAffliction = false;
        // A cube counts as electroplated when its level is above 0. A null source counts as a
        // plain cube.
        if (hitSource != null && hitSource.ElectroplateLevel > 0)
        {
            isElectroplateImpactAffliction = true;
        }

        if (_isEnemy)
        {
            if (isElectroplateImpactAffliction)
                impactSystem = impactSecondary_electroplatePrefab_E;
            else
                impactSystem = impactSecondary_cubePrefab_E;

        }
        else
        {
            if (isElectroplateImpactAffliction)
                impactSystem = impactSecondary_electroplatePrefab;
            else
                impactSystem = impactSecondary_cubePrefab;
        }

        // The chosen effect sits at the explosion origin and faces the impact point.
        GameObject impactEffect = _pool.Use(impactSystem);
        impactEffect.SetActive(true);
        impactEffect.transform.position = explosionOrigin;
        impactEffect.transform.rotation = Quaternion.LookRotation(hitPosition - explosionOrigin);
        impactEffect.particleSystem.Play(true);

        // The feedback sound plays only when the weapon is local.
        if (_isLocal)
        {
            PlayImpactFeedbackAudio(soundParent3d, hitSource);
        }
    }

    void ShowHitEffect(Vector3 position, Quaternion rotation, GameObject effect)
    {
        effect.SetActive(true);

        Transform cTransform = effect.transform;
        cTransform.position = position;
        cTransform.rotation = rotation;

        ParticleSystem ps = effect.particleSystem;
        // Restarting before Play lets a reused effect begin again from its start.
        ps.Simulate(0, true, true);
        ps.Play(true);
    }

    protected override GameObject GetImpactPrefab(TargetType targetType, bool isEnemy)
    {
        // targetType is ignored here; only the side picks the prefab.
        if (isEnemy) return _hitEffects.successfulImpactPrefab_E;
        else return _hitEffects.successfulImpactPrefab;
    }

    internal override void Tick()
    {
        base.Tick();

        // Only local weapons and bots read input. Each tick with fire held or queued tries to
        // fire, and releasing fire clears the failed-fire latch.
        if (_isLocal || _isBot)
        {

            if (GetCubeInput().Fire || _fireQueued)
            {

                if (_fireController != null && _fireController.CanFire(this))
                {
                    BuildingRequest build = GetContainerBuilder().Build<BuildingRequest>(this);
                    build.Execute();
                    // A queued fire is cleared only when the fire request actually goes through.
                    _fireQueued = false;
                }
                else if (!failedFireGranted)
                    audioPlayer.PlayEventAt(FailedFireSound, _weaponPlayer.gameObject);

                // The latch is set on success as well, so holding fire through the cooldown after
                // a shot does not play the failed sound.
                failedFireGranted = true;
            }
            else
            {
                failedFireGranted = false;
            }
        }
    }

    void PlayFireAudio()
    {
        audioPlayer.QueueEvent(TargetId, _hitInfo.Level, _effects.AudioFire, _weaponPlayer.gameObject);
    }

    void PlayImpactAudio(GameObject soundParent, CubeData hitSource, TargetType targetType)
    {
        // Fusion shields have their own impact sound. Other impacts pick the electroplate or plain
        // cube sound from the source cube.
        if (targetType == TargetType.FusionShield)
        {
            audioPlayer.PlayEvent(_effects.AudioImpactFusionShield, soundParent);
        }
        else
        {
            bool isElectroplate = false;
            if (hitSource != null && hitSource.ElectroplateLevel > 0)
            {
                isElectroplate = true;
            }

            if (isElectroplate)
                audioPlayer.PlayEvent(_effects.AudioImpactElectroplate, soundParent);
            else
                audioPlayer.PlayEvent(_effects.AudioImpactCube, soundParent);
        }
    }

    void PlayImpactFeedbackAudio(GameObject soundParent, CubeData hitSource)
    {
        bool isElectroplate = false;
        if (hitSource != null && hitSource.ElectroplateLevel > 0)
        {
            isElectroplate = true;
        }

        if (isElectroplate)
            audioPlayer.PlayEvent(_effects.AudioImpactFeedbackElectroplate, soundParent);
        else
            audioPlayer.PlayEvent(_effects.AudioImpactPlayerCube, soundParent);
    }

    void StartChargeAudio()
    {
        // The fade is given the fire controller's charge time together with the charge sound and
        // the charge-finished sound.
        audioPlayer.StartFade(_fireController.GetChargeTime(), ChargeSoundPath, ChargeFinishedSound);
    }

    internal override float GetRange()
    {
        return _maxRange;
    }

    /// <summary>
    /// This is a class and not a struct, so CollectBlastHits can change damage and source through
    /// the dictionary indexer.
    /// </summary>
    private sealed class TargetHit
    {
        public int TargetId;
        public int Damage;
        public CubeData Source;
    }
}
