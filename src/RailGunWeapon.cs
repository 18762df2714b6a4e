/*
 * Runs a hit-scan rail gun weapon. The constructor stores the RailGun's base accuracy-recovery
 * times and damage so that overclock changes always scale from those values. Initialise links the
 * rail gun group, activates the weapon and fills the object pool with effects. On each Tick, a
 * queued fire request runs Simulate, which casts a ray from the muzzle and either computes damage
 * and sends hit data or builds a no-hit command, then calls FireShot to play impacts, the
 * projectile, recoil and sound. The charging and charged states show a pooled muzzle-flash effect,
 * send state commands and update the AimPointTracker, and lock-on hides that effect's renderers
 * until they are restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class RailGunWeapon : WeaponController
{
    /// <summary>
    /// Gets this weapon added on equip, updated on every charge-state change and removed on
    /// unequip, each time keyed by TargetId.
    /// </summary>
    private AimPointTracker railGunSyncManager;

    /// <summary>
    /// Gets this weapon scheduled under TargetId each time charging starts for a target in a player
    /// slot.
    /// </summary>
    private DelayedEventTicker chargeEventTicker;

    /// <summary>
    /// Stays null unless TrackingEnabled was true at Initialise, and then IsGroupLeader always
    /// returns false.
    /// </summary>
    private IRailGunGroup railGunGroup;

    private GameObject successfulImpactElectroplatePrefab;

    private GameObject successfulImpactElectroplatePrefabE;

    private GameObject impactSelfPrefab;

    private GameObject m_chargingPrefab;

    private GameObject m_chargedPrefab;

    private GameObject m_muzzleFlashInstance;

    /// <summary>
    /// These are the renderers of the current charge effect, and the field is null whenever no
    /// effect is attached.
    /// </summary>
    private ParticleSystemRenderer[] muzzleFlashParticleRenderers;

    /// <summary>
    /// Saved enabled flags for those renderers, reused across effects and only reallocated when too
    /// short, so it can be longer than the renderer array.
    /// </summary>
    private bool[] muzzleFlashParticleSystemInitialEnables;

    private RaycastHit caHit;

    /// <summary>
    /// The first two fields are base values taken at construction, which OnOverclockLevelChanged
    /// multiplies instead of compounding the live Accuracy values.
    /// </summary>
    private float movementInAccuracyRecoveryTime;

    private float repeatFireInAccuracyRecoveryTime;

    /// <summary>
    /// This is the working damage used by Simulate, starting at Stats.DamageInflicted and replaced
    /// on each overclock change.
    /// </summary>
    private int damageInflicted;

    private FireTimingController.FireState chargeState;

    /// <summary>
    /// Set to true at the end of every Tick, which is its only assignment in this class.
    /// </summary>
    private bool isReady;

    internal RailGunWeapon(AimPointTracker railGunSyncManager, DelayedEventTicker chargeEventTicker, RailGun source) :
            base(source)
    {
        this.railGunSyncManager = railGunSyncManager;
        this.chargeEventTicker = chargeEventTicker;
        // Takes the base values before any overclock change overwrites Accuracy.
        this.RecordOriginalPlayerDataValues(source);
    }

    /// <summary>
    /// Returns true only when a group exists and its current firing shot equals this instance, and
    /// false when either is missing.
    /// </summary>
    public bool IsGroupLeader()
    {
        if (this.railGunGroup != null)
        {
            RailGunWeapon railGun = this.railGunGroup.GetFiringShot();
            if (railGun != null)
            {
                if (this.Equals(railGun))
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Also copies the effect prefabs that BuildPooling preallocates and the effect spawners later
    /// use.
    /// </summary>
    private void RecordOriginalPlayerDataValues(RailGun source)
    {
        this.ImpactEffects = source.hitEffects;
        this.successfulImpactElectroplatePrefab = source.SuccessfulImpactElectroplatePrefab;
        this.successfulImpactElectroplatePrefabE = source.SuccessfulImpactElectroplatePrefab_E;
        this.impactSelfPrefab = source.ImpactSelfPrefab;
        this.m_chargingPrefab = source.chargingPrefab;
        this.m_chargedPrefab = source.chargedPrefab;
        this.movementInAccuracyRecoveryTime = Accuracy.MovementInAccuracyRecoveryTime;
        this.repeatFireInAccuracyRecoveryTime = Accuracy.RepeatFireInAccuracyRecoveryTime;
        this.damageInflicted = Stats.DamageInflicted;
    }

    internal void Initialise(RailGun source)
    {
        if (TrackingEnabled)
        {
            // The as cast leaves the group null when Controller is not an IRailGunGroup.
            this.railGunGroup = this.Controller as IRailGunGroup;
        }

        Activate(source);
        BuildPooling();
    }

    /// <summary>
    /// The recovery times scale the stored base values, so a factor of 0.8 on a base of 2.0 s gives
    /// 1.6 s at every level change. Damage is floored, so a factor of 1.1 on 333 gives 366.3, which
    /// becomes 366.
    /// </summary>
    internal override void OnOverclockLevelChanged(OverclockerLevelData data)
    {
        var tempVar = data.railgunAccuracyRecovery;
        Accuracy.MovementInAccuracyRecoveryTime = tempVar * movementInAccuracyRecoveryTime;
        Accuracy.RepeatFireInAccuracyRecoveryTime = tempVar * repeatFireInAccuracyRecoveryTime;
        damageInflicted = Mathf.FloorToInt((data.railgunDamage * Stats.DamageInflicted));
    }

    internal override void OnEquip()
    {
        // Does nothing unless the weapon is already marked as equipped.
        if (IsEquipped)
        {
            base.OnEquip();

            this.railGunSyncManager.AddTracker(this, this.TargetId);
        }
    }

    internal override void OnHitFlagChanged(HitFlag hitFlag, float value)
    {
        // Any flag other than None counts as locked on, and the change hides or restores the
        // muzzle-effect renderers at once.
        this.LockedOnBot = hitFlag != HitFlag.None;

        this.UpdateMuzzleFlashParticleSystems();
    }

    /// <summary>
    /// Fills the pool with five of each impact effect. The _E projectile and impact variants are
    /// used when TrackingPlayer is true and the plain ones otherwise, while both electroplate
    /// variants are always added. Projectiles get auto-recycle setup, and most of the other effects
    /// use RecycleMuzzleFlash.
    /// </summary>
    private void BuildPooling()
    {
        PreallocateMuzzleFlash();

        if (TrackingPlayer)
        {
            ObjectPool.Preallocate(ImpactEffects.projectilePrefab_E, 5, this.SetProjectileAsPoolAutoRecycle);
            ObjectPool.Preallocate(ImpactEffects.successfulImpactPrefab_E, 5, this.RecycleMuzzleFlash);
            ObjectPool.Preallocate(ImpactEffects.protoniumHitPrefab_E, 5, this.RecycleMuzzleFlash);
            ObjectPool.Preallocate(ImpactEffects.fusionShieldHitPrefab_E, 5, this.RecycleMuzzleFlash);
        }
        else
        {
            ObjectPool.Preallocate(ImpactEffects.projectilePrefab, 5, this.SetProjectileAsPoolAutoRecycle);
            ObjectPool.Preallocate(ImpactEffects.successfulImpactPrefab, 5, this.RecycleMuzzleFlash);
            ObjectPool.Preallocate(ImpactEffects.protoniumHitPrefab, 5, this.RecycleMuzzleFlash);
            ObjectPool.Preallocate(ImpactEffects.fusionShieldHitPrefab, 5, this.RecycleMuzzleFlash);
        }

        ObjectPool.Preallocate(ImpactEffects.impactPrefab, 5, this.RecycleMuzzleFlash);
        ObjectPool.Preallocate(successfulImpactElectroplatePrefab, 5, this.RecycleMuzzleFlash);
        ObjectPool.Preallocate(successfulImpactElectroplatePrefabE, 5, this.RecycleMuzzleFlash);
        ObjectPool.Preallocate(impactSelfPrefab, 5, this.RecycleMuzzleFlash);
        // This is the flash object that SpawnImpactFlash takes from the pool with the same
        // resolved key and extra argument 1. It is set up to disable itself after a delay.
        ObjectPool.Preallocate(StringResolver.ResolveString(85288959), 1, 5, this.SetAsPoolAutoRecycleWillDisable);

        // Only one charge effect is held at a time, so a single instance of each is pooled.
        ObjectPool.Preallocate(m_chargingPrefab, 1, this.RecycleMuzzleFlash);
        ObjectPool.Preallocate(m_chargedPrefab, 1, this.RecycleMuzzleFlash);
    }

    internal override void Simulate()
    {
        Vector3 vector = GetMuzzlePosition();
        // Spread is applied to the weapon's vertical forward direction before the ray is cast.
        Vector3 direction = GetSpreadDirection(VerticalTransform.forward);

        HitScan.RayResult beamHitInformation = new HitScan.RayResult();
        bool hasHit = BulletVector(vector, direction, ref beamHitInformation);
        // A shot counts as a hit on a player other than itself or its own machine, or on an
        // unprotected team base or fusion tower. This result drives TickShotCooldown.
        bool isHit = (beamHitInformation.targetType == TargetType.Player && !beamHitInformation.hitSelf && !beamHitInformation.hitOwnMachine) ||
                     (beamHitInformation.targetType == TargetType.TeamBase && !beamHitInformation.hitProtected) ||
                     (beamHitInformation.targetType == TargetType.FusionTower && !beamHitInformation.hitProtected);

        this.TickShotCooldown(isHit);

        CubeData healthScript = null;

        // The damage branch is chosen by the cooldown state after ticking, not by isHit itself.
        if (this.HasShotCooldown())
        {
            ChunkStorage chunkStorage = GetShotSpawner().FindGrid(beamHitInformation.targetType, beamHitInformation.targetId);
            Rigidbody rigidbodyOfInstance = GetMountController().GetRigidbody(beamHitInformation.targetType, beamHitInformation.targetId);

            healthScript = BoundsUtility.FindCube(beamHitInformation.hitInfo.hitCell, chunkStorage);
            // The hit point measured from the world position of the hit cell on the target's
            // rigidbody.
            Vector3 targetOffset = GetHitOffset(beamHitInformation, rigidbodyOfInstance);

            if (this.HasShotCooldown())
            {
                SetAttachment(healthScript);
            }

            // Spreads the current, overclock-scaled damage over the cubes from the hit cube, using
            // the chassis, conduction and protonium ratios, and CollectHitEvents turns that map
            // into fire requests.
            Dictionary<CubeData, int> healthScriptAndDamageMap = GetDamageSystem().CalculateDamage(healthScript, damageInflicted, Stats.DamageRatioPassedToChasis, Stats.DamageRatioConducted, Stats.ProtoniumDamageScale, chunkStorage, rigidbodyOfInstance, beamHitInformation.targetType);
            List<FireRequest> syncTargetData = new List<FireRequest>();
            GetDamageSystem().CollectHitEvents(beamHitInformation.targetId, healthScriptAndDamageMap, ref syncTargetData, beamHitInformation.targetType, chunkStorage);

            // Hit data is sent only when at least one request was collected, while the visuals
            // below still play.
            if (syncTargetData.Count > 0)
            {
                TimedEffectSource hitData = new TimedEffectSource(
                    vector,
                    beamHitInformation.hitPoint,
                    targetOffset,
                    PlayerId,
                    GetWeaponCell(),
                    syncTargetData,
                    GameTime.GetTime()
                    );

                ApplyHitToTarget(beamHitInformation.targetType, hitData);
            }
        }
        else
        {
            // The builder gets its arguments in this order, and the self-hit flag combines hitSelf
            // and hitOwnMachine.
            NoHitEffectsCommand resolveHitCommand = GetContainerBuilder().Build<NoHitEffectsCommand>(new object[] { beamHitInformation.hitPoint, hasHit, this, PlayerId, beamHitInformation.hitSelf || beamHitInformation.hitOwnMachine, beamHitInformation.targetType });

            resolveHitCommand.Execute();
        }

        // Runs for both branches with recoil on and shake only when TrackingEnabled. healthScript
        // is still null when no damage was computed.
        this.FireShot(beamHitInformation, vector, true, TrackingEnabled, healthScript, hasHit);
        RaiseHit(TargetId);
    }

    private Vector3 GetHitOffset(HitScan.RayResult beamHitInformation, Rigidbody rigidbody)
    {
        Vector3 worldPosition = VoxelMath.GetWorldPosition(beamHitInformation.hitInfo.hitCell, rigidbody, beamHitInformation.targetType);
        return beamHitInformation.hitPoint - worldPosition;
    }

    /// <summary>
    /// Casts at most Stats.ProjectileRange, on the enemy layer when TrackingPlayer is true and the
    /// ally layer otherwise. It returns the cast's hit result, which becomes hasHit.
    /// </summary>
    private bool BulletVector(Vector3 camRaycastOrigin, Vector3 camForward, ref HitScan.RayResult beamHitInformation)
    {
        HitScan.RayInput castRaycastData = new HitScan.RayInput();
        castRaycastData.origin = camRaycastOrigin;
        castRaycastData.direction = camForward;
        castRaycastData.range = Stats.ProjectileRange;

        HitScan.Context layerInfo = new HitScan.Context();
        layerInfo.targetingSystem = GetTargetingSystem();
        layerInfo.targetSelector = GetTargetSelector();
        layerInfo.audioPlayer = GetAudioPlayer();
        layerInfo.shotSpawner = GetShotSpawner();

        layerInfo.layerName = TrackingPlayer ? HitScan.EnemyLayerName : HitScan.AllyLayerName;

        layerInfo.targetId = TargetId;
        layerInfo.isAi = TrackingBot;

        return HitScan.Cast(ref castRaycastData, ref layerInfo, ref beamHitInformation);
    }

    private bool IsFriendly(int playerId)
    {
        // Two players count as friends when the target selector gives them the same player slot.
        return GetTargetSelector().GetTargetSlot(TargetType.Player, playerId) == GetTargetSelector().GetTargetSlot(TargetType.Player, this.TargetId);
    }

    /// <summary>
    /// Pooled projectiles start inactive and carry a recycle component bound to this weapon's pool.
    /// </summary>
    private void SetProjectileAsPoolAutoRecycle(GameObject gameObject)
    {
        gameObject.SetActive(false);
        var recycleScript = gameObject.AddComponent<AutoRecycleBehaviour>();
        recycleScript.SetPool(ObjectPool);
    }

    /// <summary>
    /// Flash objects turn themselves off after 2 seconds, and their recycle component is bound with
    /// the extra argument 1.
    /// </summary>
    private void SetAsPoolAutoRecycleWillDisable(GameObject gameObject)
    {
        gameObject.SetActive(false);
        var disableAfterTime = gameObject.AddComponent<DisableAfterTime>();
        disableAfterTime.life = 2f;
        var recycleScript = gameObject.AddComponent<AutoRecycleBehaviour>();
        recycleScript.SetPool(ObjectPool, 1);
    }

    /// <summary>
    /// Rebuilds a ray result for a shot that was not simulated here. The hit point is the muzzle
    /// plus fireVector, the normal is pointedDirection, and hitOwnMachine stays false.
    /// </summary>
    internal void FireShot(bool unused, bool hasHit, bool isSelfHit, Vector3 pointedDirection, Vector3 fireVector, bool applyRecoil, bool shakeCamera, CubeData healthScript, TargetType kind)
    {
        Vector3 muzzlePosition = GetMuzzlePosition();

        HitScan.RayResult beamHitInformation = new HitScan.RayResult();
        beamHitInformation.hitSelf = isSelfHit;
        beamHitInformation.normal = pointedDirection;
        beamHitInformation.hitPoint = muzzlePosition + fireVector;
        beamHitInformation.targetType = kind;

        FireShot(beamHitInformation, muzzlePosition, applyRecoil, shakeCamera, healthScript, hasHit);
    }

    /// <summary>
    /// Plays effects at the hit point first, then draws the projectile from the muzzle to the hit
    /// point, then applies recoil, shake, Fire and the sound.
    /// </summary>
    private void FireShot(HitScan.RayResult beamHitInformation, Vector3 muzzlePosition, bool applyRecoil, bool shakeCamera, CubeData healthScript, bool hasHit)
    {
        SpawnHitEffects(beamHitInformation, healthScript, hasHit);
        SpawnImpactFlash(beamHitInformation, healthScript, hasHit);

        GameObject projectileObject = null;

        if (TrackingPlayer)
        {
            projectileObject = ObjectPool.Use(ImpactEffects.projectilePrefab_E, null, SetProjectileAsPoolAutoRecycle);
        }
        else
        {
            projectileObject = ObjectPool.Use(ImpactEffects.projectilePrefab, null, SetProjectileAsPoolAutoRecycle);
        }

        // Pooled objects are created inactive, so each one is turned on before use.
        projectileObject.SetActive(true);
        RailGunProjectile projectile = projectileObject.GetComponent<RailGunProjectile>();
        projectile.Fire(muzzlePosition, beamHitInformation.hitPoint);

        if (applyRecoil)
        {
            base.ApplyRecoil();
        }

        if (shakeCamera)
        {
            ShakeCamera();
        }

        Fire();
        PlayFireSound();
    }

    private void SpawnHitEffects(HitScan.RayResult beamHitInformation, CubeData healthScript, bool hasHit)
    {
        bool isCubeTarget = TargetTypeUtility.IsDamageable(beamHitInformation.targetType);
        Quaternion rotation = Quaternion.LookRotation(beamHitInformation.normal);
        GameObject prefab = GetHitEffectPrefabViaType(isCubeTarget, hasHit, beamHitInformation.hitSelf || beamHitInformation.hitOwnMachine, healthScript, beamHitInformation.targetType);

        if (prefab != null)
        {
            SpawnImpactPrefab(prefab, beamHitInformation.hitPoint, rotation);
        }

        // This second effect spawns even when the first prefab was null, and
        // SpawnMuzzleImpactPrefab itself skips a null prefab.
        GameObject prefab2 = GetHitPrefab(beamHitInformation.targetType, TrackingPlayer);
        SpawnMuzzleImpactPrefab(beamHitInformation.hitPoint, rotation, prefab2);
    }

    private void SpawnMuzzleImpactPrefab(Vector3 point, Quaternion rotation, GameObject muzzlePrefab)
    {
        if (muzzlePrefab != null)
        {
            GameObject gameObject = ObjectPool.Use(muzzlePrefab, null, this.RecycleMuzzleFlash);
            gameObject.SetActive(true);
            gameObject.transform.position = point;
            gameObject.transform.rotation = rotation;
            gameObject.particleSystem.Play(true);
        }
    }

    /// <summary>
    /// A self hit always uses impactSelfPrefab. Otherwise, a damageable target whose cube has
    /// BonusHealth above 0 gets the electroplate prefab, the _E one when TrackingPlayer is true. A
    /// cube with zero bonus health, or no cube, falls back to GetImpactPrefab.
    /// </summary>
    private GameObject GetHitEffectPrefabViaType(bool isCubeTarget, bool hasHit, bool isSelfHit, CubeData healthScript, TargetType kind)
    {
        GameObject prefab = null;

        if (isSelfHit)
        {
            prefab = this.impactSelfPrefab;
        }
        else
        {
            bool isTargetElectroplated = false;
            if (isCubeTarget && healthScript != null && healthScript.BonusHealth > 0)
            {
                isTargetElectroplated = true;
            }

            if (TrackingPlayer)
            {
                if (isTargetElectroplated)
                {
                    prefab = this.successfulImpactElectroplatePrefabE;
                }
                else
                {
                    prefab = GetImpactPrefab(kind, TrackingPlayer);
                }
            }
            else
            {
                if (isTargetElectroplated)
                {
                    prefab = this.successfulImpactElectroplatePrefab;
                }
                else
                {
                    prefab = GetImpactPrefab(kind, TrackingPlayer);
                }
            }
        }

        return prefab;
    }

    private void SpawnImpactPrefab(GameObject prefab, Vector3 point, Quaternion rotation)
    {
        GameObject gameObject = ObjectPool.Use(prefab, null, RecycleMuzzleFlash);
        gameObject.SetActive(true);

        MoveTransformParticleEffectSpawnTarget(gameObject.transform, point, rotation);
        gameObject.particleSystem.Play(true);
    }

    /// <summary>
    /// Shows the charging effect and reports the Charging state, which also schedules the charge
    /// ticker.
    /// </summary>
    internal void BeginCharging()
    {
        MuzzleFlashGrowingPrefab(m_chargingPrefab);
        SyncChargeIndicatorLight(FireTimingController.FireState.Charging);
        RailGunChargingProgress(FireTimingController.FireState.Charging);
    }

    /// <summary>
    /// Shows the charged effect on the muzzle, without detaching any effect already there.
    /// </summary>
    internal void BeginCharged()
    {
        MuzzleFlashGrowingPrefab(m_chargedPrefab);
        SyncChargeIndicatorLight(FireTimingController.FireState.Charged);
        RailGunChargingProgress(FireTimingController.FireState.Charged);
    }

    /// <summary>
    /// Each call takes a fresh pooled instance, parents it at the muzzle location and overwrites
    /// the current reference.
    /// </summary>
    private void MuzzleFlashGrowingPrefab(GameObject chargingPrefab)
    {
        m_muzzleFlashInstance = ObjectPool.Use(chargingPrefab, null, RecycleMuzzleFlash);
        m_muzzleFlashInstance.SetActive(true);
        m_muzzleFlashInstance.transform.parent = Effects.MuzzleFlashLocation;
        m_muzzleFlashInstance.transform.localPosition = Vector3.zero;
        m_muzzleFlashInstance.transform.localRotation = Quaternion.identity;
        m_muzzleFlashInstance.particleSystem.Play(true);

        muzzleFlashParticleRenderers = m_muzzleFlashInstance.GetComponentsInChildren<ParticleSystemRenderer>();

        // The flag array only grows. Renderer counts of 3 and then 5 reallocate it to length 5,
        // and a later count of 2 reuses that array and overwrites only the first 2 entries.
        if (muzzleFlashParticleSystemInitialEnables == null || muzzleFlashParticleSystemInitialEnables.Length < muzzleFlashParticleRenderers.Length)
        {
            muzzleFlashParticleSystemInitialEnables = new bool[muzzleFlashParticleRenderers.Length];
        }

        for (int i = 0; i < muzzleFlashParticleRenderers.Length; i++)
        {
            muzzleFlashParticleSystemInitialEnables[i] = muzzleFlashParticleRenderers[i].enabled;
        }

        // Applies the current lock-on state to the new effect at once.
        UpdateMuzzleFlashParticleSystems();
    }

    /// <summary>
    /// Restores each renderer's saved flag before deactivating, so a pooled instance comes back
    /// looking as it did before lock-on hid it. It always reports Idle, even when nothing was
    /// attached.
    /// </summary>
    internal void DetachMuzzleFlash()
    {
        if (m_muzzleFlashInstance != null)
        {
            m_muzzleFlashInstance.particleSystem.Stop();
            // The loop is bounded by both arrays, because the flag array may be longer or shorter
            // than the renderer array.
            for (int i = 0; muzzleFlashParticleRenderers != null && i < muzzleFlashParticleRenderers.Length && i < muzzleFlashParticleSystemInitialEnables.Length; i++)
            {
                muzzleFlashParticleRenderers[i].enabled = muzzleFlashParticleSystemInitialEnables[i];
            }
            m_muzzleFlashInstance.SetActive(false);
            m_muzzleFlashInstance.transform.parent = null;
            m_muzzleFlashInstance = null;
            muzzleFlashParticleRenderers = null;
        }

        SyncChargeIndicatorLight(FireTimingController.FireState.Idle);
        RailGunChargingProgress(FireTimingController.FireState.Idle);
    }

    /// <summary>
    /// Does nothing without an attached effect. When locked on, it hides every renderer; otherwise
    /// it restores each one from its saved flag and turns off any renderer that has none.
    /// </summary>
    private void UpdateMuzzleFlashParticleSystems()
    {
        if (muzzleFlashParticleRenderers != null)
        {
            if (LockedOnBot)
            {
                for (int i = 0; i < muzzleFlashParticleRenderers.Length; i++)
                {
                    muzzleFlashParticleRenderers[i].enabled = false;
                }

                return;
            }

            for (int i = 0; i < muzzleFlashParticleRenderers.Length; i++)
            {
                if (muzzleFlashParticleSystemInitialEnables.Length > i)
                {
                    muzzleFlashParticleRenderers[i].enabled = muzzleFlashParticleSystemInitialEnables[i];
                }
                else
                {
                    muzzleFlashParticleRenderers[i].enabled = false;
                }
            }
        }
    }

    private static void MoveTransformParticleEffectSpawnTarget(Transform transform, Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
    }

    internal override void Tick()
    {
        base.Tick();

        // Queued shots are simulated only for TrackingEnabled or TrackingBot.
        if (TrackingEnabled || TrackingBot)
        {
            ProcessPendingShot();
        }

        SetReady(true);
    }

    private void ProcessPendingShot()
    {
        if (FireQueued)
        {
            // The flag is cleared before Simulate, so each queued request fires once.
            FireQueued = false;
            Simulate();
        }
    }

    private void PlayFireSound()
    {
        Fabric.EventManager.Instance.PostEvent(Effects.AudioFire, Fabric.EventAction.PlaySound, null, Origin.gameObject);
    }

    /// <summary>
    /// Places the pooled flash at the hit point and picks one impact sound. Self hits come first,
    /// then damageable targets, where electroplated and plain cubes each have a feedback variant
    /// used when TrackingEnabled, then fusion shields. A miss sound plays only when the cast hit
    /// something.
    /// </summary>
    private void SpawnImpactFlash(HitScan.RayResult beamHitInformation, CubeData healthScript, bool hasHit)
    {
        GameObject gameObject = ObjectPool.Use(StringResolver.ResolveString(85288959), 1, null, this.SetAsPoolAutoRecycleWillDisable);
        gameObject.SetActive(true);
        gameObject.transform.position = beamHitInformation.hitPoint;

        if (beamHitInformation.hitSelf || beamHitInformation.hitOwnMachine)
        {
            Fabric.EventManager.Instance.PostEvent(Effects.AudioImpactSelf, Fabric.EventAction.PlaySound, null, gameObject);
        }
        else if (TargetTypeUtility.IsDamageable(beamHitInformation.targetType))
        {
            bool isTargetElectroplated = false;

            if (healthScript != null && healthScript.BonusHealth > 0)
            {
                isTargetElectroplated = true;
            }

            if (isTargetElectroplated)
            {
                if (TrackingEnabled)
                {
                    Fabric.EventManager.Instance.PostEvent(Effects.AudioImpactFeedbackElectroplate, Fabric.EventAction.PlaySound, null, gameObject);
                }
                else
                {
                    Fabric.EventManager.Instance.PostEvent(Effects.AudioImpactElectroplate, Fabric.EventAction.PlaySound, null, gameObject);
                }
            }
            else
            {
                if (TrackingEnabled)
                {
                    Fabric.EventManager.Instance.PostEvent(Effects.AudioImpactPlayerCube, Fabric.EventAction.PlaySound, null, gameObject);
                }
                else
                {
                    Fabric.EventManager.Instance.PostEvent(Effects.AudioImpactCube, Fabric.EventAction.PlaySound, null, gameObject);
                }
            }
        }
        else if (beamHitInformation.targetType == TargetType.FusionShield)
        {
            Fabric.EventManager.Instance.PostEvent(Effects.AudioImpactFusionShield, Fabric.EventAction.PlaySound, null, gameObject);
        }
        else
        {
            if (hasHit)
            {
                Fabric.EventManager.Instance.PostEvent(Effects.AudioImpactMiss, Fabric.EventAction.PlaySound, null, gameObject);
            }
        }
    }

    /// <summary>
    /// Acts only when TargetId is a player slot. It builds and runs a state command with this
    /// weapon's cell and state, and on Charging it also schedules the charge ticker.
    /// </summary>
    private void SyncChargeIndicatorLight(FireTimingController.FireState chargingState)
    {
        if (GetTargetSelector().IsPlayerSlot(TargetId))
        {
            RailGunStateData stateData = new RailGunStateData(PlayerId, TargetId, GetWeaponCell(), chargingState);
            RailGunStateCommand stateCommand = GetContainerBuilder().Build<RailGunStateCommand>();
            stateCommand.Inject(stateData);
            stateCommand.Execute();

            if (chargingState == FireTimingController.FireState.Charging)
            {
                chargeEventTicker.Schedule(TargetId, this);
            }
        }
    }

    /// <summary>
    /// Stores the state read by GetState before telling the tracker, so both agree.
    /// </summary>
    private void RailGunChargingProgress(FireTimingController.FireState chargingState)
    {
        SetChargeState(chargingState);

        railGunSyncManager.UpdateTrackerState(chargingState, this, this.TargetId);
    }

    internal override void OnUnequip()
    {
        // Mirrors OnEquip: it does nothing unless equipped, and it detaches the charge effect
        // before removing the tracker.
        if (IsEquipped)
        {
            base.OnUnequip();
            DetachMuzzleFlash();

            railGunSyncManager.RemoveTracker(this, this.TargetId);
        }
    }

    public FireTimingController.FireState GetState()
    {
        return chargeState;
    }

    private void SetChargeState(FireTimingController.FireState state)
    {
        chargeState = state;
    }

    public bool IsReady()
    {
        return isReady;
    }

    private void SetReady(bool value)
    {
        isReady = value;
    }
}
