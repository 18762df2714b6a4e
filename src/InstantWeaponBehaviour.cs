/*
 * Runs a hit-scan weapon: each shot is a ray cast from the muzzle, with a visual projectile and
 * pooled effects played along it and damage handed to the damage system. The constructor copies
 * tuning from the weapon, and Initialize must follow so the simulation flag is set and effect
 * pools are filled before firing. Tick checks input and builds a fire command; Simulate then aims,
 * casts, plays visuals through FireProjectile, and either applies distance-scaled damage from
 * CalculateDamage or runs the no-hit effects command. The near and far damage fields are shared
 * state that overclock changes rewrite.
 */
using System;
using System.Collections.Generic;
using Fabric;
using UnityEngine;

internal sealed class InstantWeaponBehaviour : WeaponController
{
    internal InstantWeaponBehaviour(InstantProjectileWeapon weapon) : base(weapon)
    {
        ReadSettings(weapon);
    }

    void ReadSettings(InstantProjectileWeapon weapon)
    {
        _maxDamageDistance = weapon.MaxDamageDistance;
        _minDamage = weapon.MinDamage;
        _minDamageDistance = weapon.MinDamageDistance;
        _nearDamage = weapon.WeaponStats.DamageInflicted;
        // Far damage starts equal to the configured minimum; overclock later scales it from
        // _minDamage, not from this field.
        _farDamage = _minDamage;
        hitEffects = weapon.hitEffects;
        _shieldImpactPrefab = weapon._SuccessfulImpactShieldsPrefab;
        _shieldImpactPrefabEnemy = weapon._SuccessfulImpactShieldsPrefab_E;
        _selfImpactPrefab = weapon.ImpactSelfPrefab;
        _trailAudioEvent = weapon.Effects.AudioProjectileTrail;
    }

    internal void Initialize(InstantProjectileWeapon weapon)
    {
        Transform weaponTransformComponent = weapon.GetComponent<Transform>();
        // Cached once; Simulate uses it to choose between aiming at the target point and firing
        // along the vertical transform.
        _isSimulated = LevelSimulation.IsSimulated(weaponTransformComponent);
        Activate(weapon);
        PreallocateEffects();
    }

    internal override void OnOverclockLevelChanged(OverclockerLevelData levelData)
    {
        // Both values are rebuilt from base stats each time, so repeated level changes do not
        // compound; a 1.5 multiplier on 20 base damage gives 30, floored to an int.
        _nearDamage = Mathf.FloorToInt(levelData.smgNearDamage * weaponStats.DamageInflicted);
        _farDamage = Mathf.FloorToInt(levelData.smgFarDamage * _minDamage);
    }

    void PreallocateEffects()
    {
        PreallocateMuzzleFlash();

        // Enemy and ally weapons use separate prefab variants, and FireProjectile and
        // GetImpactEffect request the same variant chosen here.
        if (isEnemy)
        {
            // Two projectiles are readied because FireProjectile can take a second one when a
            // second muzzle flash location exists.
            pool.Preallocate(hitEffects.projectilePrefab_E, 2, SetupProjectile);
            pool.Preallocate(hitEffects.successfulImpactPrefab_E, 1, RecycleMuzzleFlash);
            pool.Preallocate(hitEffects.protoniumHitPrefab_E, 1, RecycleMuzzleFlash);
            pool.Preallocate(hitEffects.fusionShieldHitPrefab_E, 1, RecycleMuzzleFlash);
            pool.Preallocate(_shieldImpactPrefabEnemy, 1, RecycleMuzzleFlash);
        }
        else
        {
            pool.Preallocate(hitEffects.projectilePrefab, 2, SetupProjectile);
            pool.Preallocate(hitEffects.successfulImpactPrefab, 1, RecycleMuzzleFlash);
            pool.Preallocate(hitEffects.protoniumHitPrefab, 1, RecycleMuzzleFlash);
            pool.Preallocate(hitEffects.fusionShieldHitPrefab, 1, RecycleMuzzleFlash);
            pool.Preallocate(_shieldImpactPrefab, 1, RecycleMuzzleFlash);
        }

        pool.Preallocate(hitEffects.impactPrefab, 1, RecycleMuzzleFlash);
        pool.Preallocate(_selfImpactPrefab, 1, RecycleMuzzleFlash);
        // PlayImpactAudio requests this same resolved key with the same count of 1.
        pool.Preallocate(StringResolver.ResolveString(85288959), 1, 1, SetupImpactAudioSource);
    }

    internal override void Simulate()
    {
        Vector3 muzzlePosition = GetMuzzlePosition();
        Vector3 direction;

        // Aims at the tracked target point only when the aim is current and the weapon is not
        // under level simulation; otherwise the shot follows the vertical transform's forward
        // axis. Spread applies in both cases.
        if (!_isSimulated && !IsAimChanged())
        {
            Vector3 toTarget = aimState.targetPoint - muzzlePosition;
            direction = GetSpreadDirection(toTarget.normalized);
        }
        else
        {
            direction = GetSpreadDirection(VerticalTransform.forward);
        }

        GameObject root = GameObjectUtility.GetRootObject(weaponTransform);
        int shooterId = GetTargetingSystem().GetPlayerId(TargetType.Player, root);
        int hitIndex = GetAudioPlayer().GetHitIndex(TargetType.Player, shooterId);

        var rayInput = new HitScan.RayInput();
        rayInput.origin = muzzlePosition;
        rayInput.direction = direction;
        rayInput.range = weaponStats.ProjectileRange;

        var rayResult = new HitScan.RayResult();
        // Seeds the result so that, if the cast leaves these unchanged, the distance below is zero
        // and impacts face up.
        rayResult.hitPoint = muzzlePosition;
        rayResult.normal = Vector3.up;

        bool hit = CastRay(ref rayInput, ref rayResult);
        float distance = Vector3.Distance(rayResult.hitPoint, muzzlePosition);

        CubeData hitCube = null;
        // The hit cube is looked up before firing so impact visuals and audio can react to
        // electroplating.
        if (TargetTypeUtility.IsDamageable(rayResult.targetType))
        {
            ChunkStorage hitStorage = GetShotSpawner().GetChunkStorage(rayResult.targetType, rayResult.targetId);
            hitCube = BoundsUtility.FindCube(rayResult.hitInfo.hitCell, hitStorage);
        }

        // Visuals play for every shot, hit or miss; recoil always applies here, camera shake only
        // for the local player.
        FireProjectile(rayResult.targetType, hit, rayResult.hitSelf || rayResult.hitOwnMachine, rayResult.normal,
            direction, distance, true, isLocalPlayer, hitCube);

        bool damageApplied = false;

        // Damage needs a real hit on a damageable target that is not the shooter, its own machine,
        // or protected.
        if (hit && TargetTypeUtility.IsDamageable(rayResult.targetType) && !rayResult.hitSelf &&
            !rayResult.hitOwnMachine && !rayResult.hitProtected)
        {
            ChunkStorage storage = GetShotSpawner().GetChunkStorage(rayResult.targetType, rayResult.targetId);
            Rigidbody targetBody = GetMountController().GetRigidbody(rayResult.targetType, rayResult.targetId);
            Vector3 cubePosition = VoxelMath.GetWorldPosition(hitCube.gridPosition, targetBody, rayResult.targetType);
            Vector3 hitOffset = rayResult.hitPoint - cubePosition;
            int damage = CalculateDamage(cubePosition, hitCube);

            // Fire requests carry per-cube damage to the target; when none are produced, the shot
            // falls through to the no-hit effects below.
            if (damage > 0)
            {
                Dictionary<CubeData, int> damagedCubes = GetDamageSystem().CalculateDamage(hitCube, damage,
                    weaponStats.DamageRatioPassedToChasis, weaponStats.DamageRatioConducted,
                    weaponStats.ProtoniumDamageScale, storage, targetBody, rayResult.targetType);

                var fireRequests = new List<FireRequest>();
                GetDamageSystem().BuildFireRequests(rayResult.targetId, damagedCubes, ref fireRequests,
                    rayResult.targetType, storage);

                if (fireRequests.Count > 0)
                {
                    var effectSource = new TimedEffectSource(muzzlePosition, rayResult.hitPoint, hitOffset, shooterId,
                        GetWeaponId(), fireRequests, GameTime.Now());
                    ApplyHitToTarget(rayResult.targetType, effectSource);
                    damageApplied = true;
                }
            }
        }

        // Runs for misses, blocked hits, zero damage, and hits that produced no fire requests.
        if (!damageApplied)
        {
            NoHitEffectsCommand impactCommand = GetContainerBuilder().Build<NoHitEffectsCommand>(new object[]
            {
                rayResult.hitPoint, hit, this, shooterId, rayResult.hitSelf || rayResult.hitOwnMachine,
                rayResult.targetType
            });
            impactCommand.Execute();
        }

        // Raised for every simulated shot, using the hit index fetched before casting.
        RaiseHit(hitIndex);
    }

    /// <summary>
    /// Distance is measured from the owner machine's rigidbody, not from the muzzle. Below
    /// _maxDamageDistance full near damage applies, beyond _minDamageDistance the far damage
    /// applies, and between them a half-cosine curve blends from near to far.
    /// </summary>
    int CalculateDamage(Vector3 hitPosition, CubeData cube)
    {
        Rigidbody ownerBody = GetMountController().GetRigidbody(TargetType.Player, ownerId);
        Vector3 referencePosition = ownerBody.position;
        float sqrDistance = (hitPosition - referencePosition).sqrMagnitude;

        if (sqrDistance < _maxDamageDistance * _maxDamageDistance)
            return _nearDamage;

        if (sqrDistance > _minDamageDistance * _minDamageDistance)
            return _farDamage;

        float distance = Mathf.Sqrt(sqrDistance);
        // Example with 50 and 80: at 65 progress is 0.5, sin(π) is 0, falloff 0.5, so near 20 and
        // far 10 give ceil(10 + 5) = 15; progress 0 gives near damage and progress 1 gives far.
        float progress = (distance - _maxDamageDistance) / (_minDamageDistance - _maxDamageDistance);
        float wave = Mathf.Sin(Mathf.PI * 0.5f + Mathf.PI * progress);
        float falloff = (wave + 1f) * 0.5f;

        return Mathf.CeilToInt(_farDamage + falloff * (_nearDamage - _farDamage));
    }

    bool CastRay(ref HitScan.RayInput rayInput, ref HitScan.RayResult rayResult)
    {
        var context = new HitScan.Context();
        context.targetingSystem = GetTargetingSystem();
        context.targetSelector = GetTargetSelector();
        context.audioPlayer = GetAudioPlayer();
        context.shotSpawner = GetShotSpawner();
        // The layer name depends on whether this weapon is on the enemy side.
        context.layerName = isEnemy ? HitScan.EnemyLayerName : HitScan.AllyLayerName;
        context.targetId = TargetId;
        context.isAi = isAi;

        return HitScan.Cast(ref rayInput, ref context, ref rayResult);
    }

    /// <summary>
    /// Pool setup callback for new projectile instances: they start inactive and get a recycler
    /// bound to this pool.
    /// </summary>
    void SetupProjectile(GameObject projectile)
    {
        projectile.SetActive(false);
        AutoRecycleBehaviour recycler = projectile.AddComponent<AutoRecycleBehaviour>();
        recycler.SetPool(pool);
    }

    void SetupImpactAudioSource(GameObject audioSource)
    {
        audioSource.SetActive(false);
        // Audio sources switch off after two seconds and are recycled with the same extra argument
        // of 1 that preallocation and PlayImpactAudio pass to the pool.
        DisableAfterTime disabler = audioSource.AddComponent<DisableAfterTime>();
        disabler.life = 2f;
        AutoRecycleBehaviour recycler = audioSource.AddComponent<AutoRecycleBehaviour>();
        recycler.SetPool(pool, 1);
    }

    /// <summary>
    /// Self hits return the self-impact prefab, or null when suppressed; otherwise an electroplated
    /// cube gets the shield prefab for the weapon's side, and anything else comes from
    /// GetImpactPrefab.
    /// </summary>
    GameObject GetImpactEffect(TargetType targetType, bool hit, bool hitSelf, CubeData cube)
    {
        if (!hitSelf)
        {
            bool electroplated = false;
            if (cube != null && cube.electroplateLevel > 0)
                electroplated = true;

            if (isEnemy)
            {
                if (electroplated)
                    return _shieldImpactPrefabEnemy;

                return GetImpactPrefab(targetType, isEnemy);
            }

            if (electroplated)
                return _shieldImpactPrefab;

            return GetImpactPrefab(targetType, isEnemy);
        }

        if (!suppressSelfImpact)
            return _selfImpactPrefab;

        return null;
    }

    GameObject GetHitEffect(TargetType targetType)
    {
        return GetHitPrefab(targetType, isEnemy);
    }

    internal void FireProjectile(TargetType targetType, bool hit, bool hitSelf, Vector3 normal, Vector3 direction,
        float distance, bool applyRecoil, bool shakeCamera, CubeData cube)
    {
        Vector3 muzzlePosition = GetMuzzlePosition();
        // The impact point is rebuilt from direction and distance, so callers pass a length rather
        // than a point; with distance zero, effects play at the muzzle.
        Vector3 impactPosition = muzzlePosition + direction.normalized * distance;
        Quaternion impactRotation = Quaternion.LookRotation(normal);

        GameObject impactEffect = GetImpactEffect(targetType, hit, hitSelf, cube);
        PlayEffect(impactPosition, impactRotation, impactEffect);
        GameObject hitEffect = GetHitEffect(targetType);
        PlayEffect(impactPosition, impactRotation, hitEffect);
        PlayImpactAudio(targetType, hitSelf, impactPosition, cube);

        // The cooldown counts only hits on players that are not self hits; while a cooldown is
        // active, the hit cube, possibly null, is passed to SetAttachment.
        TickShotCooldown(hit && targetType == TargetType.Player && !hitSelf);
        if (HasShotCooldown())
            SetAttachment(cube);

        GameObject projectile = null;
        GameObject secondProjectile = null;

        if (isEnemy)
        {
            projectile = pool.Use(hitEffects.projectilePrefab_E, null, SetupProjectile);
            if (effects.SecondMuzzleFlashLocation != null)
                secondProjectile = pool.Use(hitEffects.projectilePrefab_E, null, SetupProjectile);
        }
        else
        {
            projectile = pool.Use(hitEffects.projectilePrefab, null, SetupProjectile);
            if (effects.SecondMuzzleFlashLocation != null)
                secondProjectile = pool.Use(hitEffects.projectilePrefab, null, SetupProjectile);
        }

        // Pooled projectiles can come back with the mirrored scale set below, so the first one is
        // reset to unit scale.
        projectile.transform.localScale = Vector3.one;
        LaunchProjectile(muzzlePosition, impactPosition, projectile);

        if (secondProjectile != null)
        {
            // The second projectile is mirrored on x and launched from the second muzzle after
            // SecondEffectDelay via the task runner; the lambda captures impactPosition, so it
            // still targets this shot's point.
            secondProjectile.transform.localScale = new Vector3(-1f, 1f, 1f);
            TaskRunner.Instance.Run(DelayedInvoke(effects.SecondEffectDelay,
                () => LaunchProjectile(GetSecondMuzzlePosition(), impactPosition, secondProjectile)), true);
        }

        if (applyRecoil)
            base.ApplyRecoil();

        if (shakeCamera)
            base.ShakeCamera();

        Fire();
        PlayFireAudio();
    }

    void PlayEffect(Vector3 position, Quaternion rotation, GameObject prefab)
    {
        // Null prefabs, such as a suppressed self impact, are skipped.
        if (prefab != null)
        {
            GameObject effect = pool.Use(prefab, null, RecycleMuzzleFlash);
            effect.SetActive(true);
            effect.transform.position = position;
            effect.transform.rotation = rotation;
            effect.particleSystem.Play(true);
        }
    }

    void LaunchProjectile(Vector3 from, Vector3 to, GameObject projectileObject)
    {
        projectileObject.SetActive(true);
        InstantProjectile projectile = projectileObject.GetComponent<InstantProjectile>();

        string trailAudio = null;
        // Trail audio plays only for shots from other players, never the local one.
        if (!isLocalPlayer)
            trailAudio = _trailAudioEvent;

        projectile.Fire(from, to, _maxDamageDistance, weaponStats.ProjectileSpeed, trailAudio);
    }

    internal override void Tick()
    {
        base.Tick();
        CheckFireInput();
    }

    void CheckFireInput()
    {
        // Only the local player or an AI reads input here; a pending request waits until fireGate
        // allows a shot and is then cleared so it fires once, and with no fireGate nothing fires.
        if (isLocalPlayer || isAi)
        {
            if (GetCubeInput().Fire || firePending)
            {
                if (fireGate != null && fireGate.CanFire(this))
                {
                    firePending = false;
                    BuildingRequest fireCommand = GetContainerBuilder().Build<BuildingRequest>(new object[] {this});
                    fireCommand.Execute();
                }
            }
        }
    }

    void PlayFireAudio()
    {
        EventManager.Instance.PostEvent(effects.AudioFire, EventAction.PlaySound, null, weaponTransform.gameObject);
    }

    void PlayImpactAudio(TargetType targetType, bool hitSelf, Vector3 position, CubeData cube)
    {
        GameObject audioSource = pool.Use(StringResolver.ResolveString(85288959), 1, null,
            SetupImpactAudioSource);
        audioSource.SetActive(true);
        audioSource.transform.position = position;

        // Self hits take priority; electroplated player cubes use the feedback event for the local
        // shooter and the plain event otherwise; targets that are neither players nor fusion
        // shields play the miss event.
        if (hitSelf)
        {
            EventManager.Instance.PostEvent(effects.AudioImpactSelf, EventAction.PlaySound, null, audioSource);
        }
        else if (targetType == TargetType.Player)
        {
            bool electroplated = cube != null && cube.electroplateLevel > 0;

            if (electroplated)
            {
                string eventName = isLocalPlayer
                    ? effects.AudioImpactFeedbackElectroplate
                    : effects.AudioImpactElectroplate;
                EventManager.Instance.PostEvent(eventName, EventAction.PlaySound, null, audioSource);
            }
            else
            {
                string eventName = isLocalPlayer ? effects.AudioImpactPlayerCube : effects.AudioImpactCube;
                EventManager.Instance.PostEvent(eventName, EventAction.PlaySound, null, audioSource);
            }
        }
        else if (targetType == TargetType.FusionShield)
        {
            EventManager.Instance.PostEvent(effects.AudioImpactFusionShield, EventAction.PlaySound, null, audioSource);
        }
        else
        {
            EventManager.Instance.PostEvent(effects.AudioImpactMiss, EventAction.PlaySound, null, audioSource);
        }
    }

    GameObject _shieldImpactPrefab;
    GameObject _shieldImpactPrefabEnemy;
    GameObject _selfImpactPrefab;
    bool _isSimulated;
    int _nearDamage;
    int _farDamage;
    string _trailAudioEvent;
    /// <summary>
    /// ReadSettings overwrites these defaults; _maxDamageDistance ends full damage and
    /// _minDamageDistance starts the far floor, and CalculateDamage divides by their difference, so
    /// the two must differ.
    /// </summary>
    float _maxDamageDistance = 50f;
    int _minDamage = 1;
    float _minDamageDistance = 80f;
}
