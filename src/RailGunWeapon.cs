using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class RailGunWeapon : WeaponController
{
    private AimPointTracker railGunSyncManager;

    private DelayedEventTicker chargeEventTicker;

    private IRailGunGroup railGunGroup;

    private GameObject successfulImpactElectroplatePrefab;

    private GameObject successfulImpactElectroplatePrefabE;

    private GameObject impactSelfPrefab;

    private GameObject m_chargingPrefab;

    private GameObject m_chargedPrefab;

    private GameObject m_muzzleFlashInstance;

    private ParticleSystemRenderer[] muzzleFlashParticleRenderers;

    private bool[] muzzleFlashParticleSystemInitialEnables;

    private RaycastHit caHit;

    private float movementInAccuracyRecoveryTime;

    private float repeatFireInAccuracyRecoveryTime;

    private int damageInflicted;

    private FireTimingController.FireState chargeState;

    private bool isReady;

    internal RailGunWeapon(AimPointTracker railGunSyncManager, DelayedEventTicker chargeEventTicker, RailGun source) :
            base(source)
    {
        this.railGunSyncManager = railGunSyncManager;
        this.chargeEventTicker = chargeEventTicker;
        this.RecordOriginalPlayerDataValues(source);
    }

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

    private void RecordOriginalPlayerDataValues(RailGun source)
    {
        this.abbm = source.hitEffects;
        this.successfulImpactElectroplatePrefab = source.SuccessfulImpactElectroplatePrefab;
        this.successfulImpactElectroplatePrefabE = source.SuccessfulImpactElectroplatePrefab_E;
        this.impactSelfPrefab = source.ImpactSelfPrefab;
        this.m_chargingPrefab = source.chargingPrefab;
        this.m_chargedPrefab = source.chargedPrefab;
        this.movementInAccuracyRecoveryTime = abbb.MovementInAccuracyRecoveryTime;
        this.repeatFireInAccuracyRecoveryTime = abbb.RepeatFireInAccuracyRecoveryTime;
        this.damageInflicted = abba.DamageInflicted;
    }

    internal void Initialise(RailGun source)
    {
        if (abbd)
        {
            this.railGunGroup = this.abax as IRailGunGroup;
        }

        Activate(source);
        BuildPooling();
    }

    internal override void OnOverclockLevelChanged(OverclockerLevelData data)
    {
        var tempVar = data.railgunAccuracyRecovery;
        abbb.MovementInAccuracyRecoveryTime = tempVar * movementInAccuracyRecoveryTime;
        abbb.RepeatFireInAccuracyRecoveryTime = tempVar * repeatFireInAccuracyRecoveryTime;
        damageInflicted = Mathf.FloorToInt((data.railgunDamage * abba.DamageInflicted));
    }

    internal override void OnEquip()
    {
        if (IsEquipped)
        {
            base.OnEquip();

            this.railGunSyncManager.AddTracker(this, this.TargetId);
        }
    }

    internal override void OnHitFlagChanged(HitFlag hitFlag, float value)
    {
        this.abbc = hitFlag != HitFlag.None;

        this.UpdateMuzzleFlashParticleSystems();
    }

    private void BuildPooling()
    {
        PreallocateMuzzleFlash();

        if (abbf)
        {
            abbi.Preallocate(abbm.projectilePrefab_E, 5, this.SetProjectileAsPoolAutoRecycle);
            abbi.Preallocate(abbm.successfulImpactPrefab_E, 5, this.RecycleMuzzleFlash);
            abbi.Preallocate(abbm.protoniumHitPrefab_E, 5, this.RecycleMuzzleFlash);
            abbi.Preallocate(abbm.fusionShieldHitPrefab_E, 5, this.RecycleMuzzleFlash);
        }
        else
        {
            abbi.Preallocate(abbm.projectilePrefab, 5, this.SetProjectileAsPoolAutoRecycle);
            abbi.Preallocate(abbm.successfulImpactPrefab, 5, this.RecycleMuzzleFlash);
            abbi.Preallocate(abbm.protoniumHitPrefab, 5, this.RecycleMuzzleFlash);
            abbi.Preallocate(abbm.fusionShieldHitPrefab, 5, this.RecycleMuzzleFlash);
        }

        abbi.Preallocate(abbm.impactPrefab, 5, this.RecycleMuzzleFlash);
        abbi.Preallocate(successfulImpactElectroplatePrefab, 5, this.RecycleMuzzleFlash);
        abbi.Preallocate(successfulImpactElectroplatePrefabE, 5, this.RecycleMuzzleFlash);
        abbi.Preallocate(impactSelfPrefab, 5, this.RecycleMuzzleFlash);
        abbi.Preallocate(StringResolver.ResolveString(85288959), 1, 5, this.SetAsPoolAutoRecycleWillDisable);

        abbi.Preallocate(m_chargingPrefab, 1, this.RecycleMuzzleFlash);
        abbi.Preallocate(m_chargedPrefab, 1, this.RecycleMuzzleFlash);
    }

    internal override void Simulate()
    {
        Vector3 vector = GetMuzzlePosition();
        Vector3 direction = GetSpreadDirection(VerticalTransform.forward);

        HitScan.RayResult beamHitInformation = new HitScan.RayResult();
        bool hasHit = BulletVector(vector, direction, ref beamHitInformation);
        bool isHit = (beamHitInformation.targetType == TargetType.Player && !beamHitInformation.hitSelf && !beamHitInformation.hitOwnMachine) ||
                     (beamHitInformation.targetType == TargetType.TeamBase && !beamHitInformation.hitProtected) ||
                     (beamHitInformation.targetType == TargetType.FusionTower && !beamHitInformation.hitProtected);

        this.TickShotCooldown(isHit);

        CubeData healthScript = null;

        if (this.HasShotCooldown())
        {
            ChunkStorage chunkStorage = GetShotSpawner().FindGrid(beamHitInformation.targetType, beamHitInformation.targetId);
            Rigidbody rigidbodyOfInstance = GetMountController().rlo(beamHitInformation.targetType, beamHitInformation.targetId);

            healthScript = BoundsUtility.ona(beamHitInformation.hitInfo.hitCell, chunkStorage);
            Vector3 targetOffset = GetHitOffset(beamHitInformation, rigidbodyOfInstance);

            if (this.HasShotCooldown())
            {
                SetAttachment(healthScript);
            }

            Dictionary<CubeData, int> healthScriptAndDamageMap = GetDamageSystem().gqz(healthScript, damageInflicted, abba.DamageRatioPassedToChasis, abba.DamageRatioConducted, abba.ProtoniumDamageScale, chunkStorage, rigidbodyOfInstance, beamHitInformation.targetType);
            List<FireRequest> syncTargetData = new List<FireRequest>();
            GetDamageSystem().grc(beamHitInformation.targetId, healthScriptAndDamageMap, ref syncTargetData, beamHitInformation.targetType, chunkStorage);

            if (syncTargetData.Count > 0)
            {
                TimedEffectSource hitData = new TimedEffectSource(
                    vector,
                    beamHitInformation.hitPoint,
                    targetOffset,
                    abbg,
                    abdh(),
                    syncTargetData,
                    GameTime.zsd()
                    );

                ApplyHitToTarget(beamHitInformation.targetType, hitData);
            }
        }
        else
        {
            NoHitEffectsCommand resolveHitCommand = GetContainerBuilder().Build<NoHitEffectsCommand>(new object[] { beamHitInformation.hitPoint, hasHit, this, abbg, beamHitInformation.hitSelf || beamHitInformation.hitOwnMachine, beamHitInformation.targetType });

            resolveHitCommand.Execute();
        }

        this.FireShot(beamHitInformation, vector, true, abbd, healthScript, hasHit);
        RaiseHit(TargetId);
    }

    private Vector3 GetHitOffset(HitScan.RayResult beamHitInformation, Rigidbody rigidbody)
    {
        Vector3 worldPosition = VoxelMath.GetWorldPosition(beamHitInformation.hitInfo.hitCell, rigidbody, beamHitInformation.targetType);
        return beamHitInformation.hitPoint - worldPosition;
    }

    private bool BulletVector(Vector3 camRaycastOrigin, Vector3 camForward, ref HitScan.RayResult beamHitInformation)
    {
        HitScan.RayInput castRaycastData = new HitScan.RayInput();
        castRaycastData.origin = camRaycastOrigin;
        castRaycastData.direction = camForward;
        castRaycastData.range = abba.ProjectileRange;

        HitScan.Context layerInfo = new HitScan.Context();
        layerInfo.targetingSystem = GetTargetingSystem();
        layerInfo.targetSelector = GetTargetSelector();
        layerInfo.audioPlayer = GetAudioPlayer();
        layerInfo.shotSpawner = GetShotSpawner();

        layerInfo.layerName = abbf ? HitScan.EnemyLayerName : HitScan.AllyLayerName;

        layerInfo.targetId = TargetId;
        layerInfo.isAi = abbe;

        return HitScan.Cast(ref castRaycastData, ref layerInfo, ref beamHitInformation);
    }

    private bool IsFriendly(int playerId)
    {
        return GetTargetSelector().euq(TargetType.Player, playerId) == GetTargetSelector().euq(TargetType.Player, this.TargetId);
    }

    private void SetProjectileAsPoolAutoRecycle(GameObject gameObject)
    {
        gameObject.SetActive(false);
        var recycleScript = gameObject.AddComponent<AutoRecycleBehaviour>();
        recycleScript.SetPool(abbi);
    }

    private void SetAsPoolAutoRecycleWillDisable(GameObject gameObject)
    {
        gameObject.SetActive(false);
        var disableAfterTime = gameObject.AddComponent<DisableAfterTime>();
        disableAfterTime.life = 2f;
        var recycleScript = gameObject.AddComponent<AutoRecycleBehaviour>();
        recycleScript.SetPool(abbi, 1);
    }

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

    private void FireShot(HitScan.RayResult beamHitInformation, Vector3 muzzlePosition, bool applyRecoil, bool shakeCamera, CubeData healthScript, bool hasHit)
    {
        SpawnHitEffects(beamHitInformation, healthScript, hasHit);
        SpawnImpactFlash(beamHitInformation, healthScript, hasHit);

        GameObject projectileObject = null;

        if (abbf)
        {
            projectileObject = abbi.Use(abbm.projectilePrefab_E, null, SetProjectileAsPoolAutoRecycle);
        }
        else
        {
            projectileObject = abbi.Use(abbm.projectilePrefab, null, SetProjectileAsPoolAutoRecycle);
        }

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

        GameObject prefab2 = GetHitPrefab(beamHitInformation.targetType, abbf);
        SpawnMuzzleImpactPrefab(beamHitInformation.hitPoint, rotation, prefab2);
    }

    private void SpawnMuzzleImpactPrefab(Vector3 point, Quaternion rotation, GameObject muzzlePrefab)
    {
        if (muzzlePrefab != null)
        {
            GameObject gameObject = abbi.Use(muzzlePrefab, null, this.RecycleMuzzleFlash);
            gameObject.SetActive(true);
            gameObject.transform.position = point;
            gameObject.transform.rotation = rotation;
            gameObject.particleSystem.Play(true);
        }
    }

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
            if (isCubeTarget && healthScript != null && healthScript.nbp > 0)
            {
                isTargetElectroplated = true;
            }

            if (abbf)
            {
                if (isTargetElectroplated)
                {
                    prefab = this.successfulImpactElectroplatePrefabE;
                }
                else
                {
                    prefab = GetImpactPrefab(kind, abbf);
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
                    prefab = GetImpactPrefab(kind, abbf);
                }
            }
        }

        return prefab;
    }

    private void SpawnImpactPrefab(GameObject prefab, Vector3 point, Quaternion rotation)
    {
        GameObject gameObject = abbi.Use(prefab, null, RecycleMuzzleFlash);
        gameObject.SetActive(true);

        MoveTransformParticleEffectSpawnTarget(gameObject.transform, point, rotation);
        gameObject.particleSystem.Play(true);
    }

    internal void BeginCharging()
    {
        MuzzleFlashGrowingPrefab(m_chargingPrefab);
        SyncChargeIndicatorLight(FireTimingController.FireState.Charging);
        RailGunChargingProgress(FireTimingController.FireState.Charging);
    }

    internal void BeginCharged()
    {
        MuzzleFlashGrowingPrefab(m_chargedPrefab);
        SyncChargeIndicatorLight(FireTimingController.FireState.Charged);
        RailGunChargingProgress(FireTimingController.FireState.Charged);
    }

    private void MuzzleFlashGrowingPrefab(GameObject chargingPrefab)
    {
        m_muzzleFlashInstance = abbi.Use(chargingPrefab, null, RecycleMuzzleFlash);
        m_muzzleFlashInstance.SetActive(true);
        m_muzzleFlashInstance.transform.parent = abbl.MuzzleFlashLocation;
        m_muzzleFlashInstance.transform.localPosition = Vector3.zero;
        m_muzzleFlashInstance.transform.localRotation = Quaternion.identity;
        m_muzzleFlashInstance.particleSystem.Play(true);

        muzzleFlashParticleRenderers = m_muzzleFlashInstance.GetComponentsInChildren<ParticleSystemRenderer>();

        if (muzzleFlashParticleSystemInitialEnables == null || muzzleFlashParticleSystemInitialEnables.Length < muzzleFlashParticleRenderers.Length)
        {
            muzzleFlashParticleSystemInitialEnables = new bool[muzzleFlashParticleRenderers.Length];
        }

        for (int i = 0; i < muzzleFlashParticleRenderers.Length; i++)
        {
            muzzleFlashParticleSystemInitialEnables[i] = muzzleFlashParticleRenderers[i].enabled;
        }

        UpdateMuzzleFlashParticleSystems();
    }

    internal void DetachMuzzleFlash()
    {
        if (m_muzzleFlashInstance != null)
        {
            m_muzzleFlashInstance.particleSystem.Stop();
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

    private void UpdateMuzzleFlashParticleSystems()
    {
        if (muzzleFlashParticleRenderers != null)
        {
            if (abbc)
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

        if (abbd || abbe)
        {
            ProcessPendingShot();
        }

        SetReady(true);
    }

    private void ProcessPendingShot()
    {
        if (abay)
        {
            abay = false;
            Simulate();
        }
    }

    private void PlayFireSound()
    {
        Fabric.EventManager.Instance.PostEvent(abbl.AudioFire, Fabric.EventAction.PlaySound, null, abaz.gameObject);
    }

    private void SpawnImpactFlash(HitScan.RayResult beamHitInformation, CubeData healthScript, bool hasHit)
    {
        GameObject gameObject = abbi.Use(StringResolver.ResolveString(85288959), 1, null, this.SetAsPoolAutoRecycleWillDisable);
        gameObject.SetActive(true);
        gameObject.transform.position = beamHitInformation.hitPoint;

        if (beamHitInformation.hitSelf || beamHitInformation.hitOwnMachine)
        {
            Fabric.EventManager.Instance.PostEvent(abbl.AudioImpactSelf, Fabric.EventAction.PlaySound, null, gameObject);
        }
        else if (TargetTypeUtility.IsDamageable(beamHitInformation.targetType))
        {
            bool isTargetElectroplated = false;

            if (healthScript != null && healthScript.nbp > 0)
            {
                isTargetElectroplated = true;
            }

            if (isTargetElectroplated)
            {
                if (abbd)
                {
                    Fabric.EventManager.Instance.PostEvent(abbl.AudioImpactFeedbackElectroplate, Fabric.EventAction.PlaySound, null, gameObject);
                }
                else
                {
                    Fabric.EventManager.Instance.PostEvent(abbl.AudioImpactElectroplate, Fabric.EventAction.PlaySound, null, gameObject);
                }
            }
            else
            {
                if (abbd)
                {
                    Fabric.EventManager.Instance.PostEvent(abbl.AudioImpactPlayerCube, Fabric.EventAction.PlaySound, null, gameObject);
                }
                else
                {
                    Fabric.EventManager.Instance.PostEvent(abbl.AudioImpactCube, Fabric.EventAction.PlaySound, null, gameObject);
                }
            }
        }
        else if (beamHitInformation.targetType == TargetType.FusionShield)
        {
            Fabric.EventManager.Instance.PostEvent(abbl.AudioImpactFusionShield, Fabric.EventAction.PlaySound, null, gameObject);
        }
        else
        {
            if (hasHit)
            {
                Fabric.EventManager.Instance.PostEvent(abbl.AudioImpactMiss, Fabric.EventAction.PlaySound, null, gameObject);
            }
        }
    }

    private void SyncChargeIndicatorLight(FireTimingController.FireState chargingState)
    {
        if (GetTargetSelector().eum(TargetId))
        {
            RailGunStateData stateData = new RailGunStateData(abbg, TargetId, abdh(), chargingState);
            RailGunStateCommand stateCommand = GetContainerBuilder().Build<RailGunStateCommand>();
            stateCommand.Inject(stateData);
            stateCommand.Execute();

            if (chargingState == FireTimingController.FireState.Charging)
            {
                chargeEventTicker.Schedule(TargetId, this);
            }
        }
    }

    private void RailGunChargingProgress(FireTimingController.FireState chargingState)
    {
        SetChargeState(chargingState);

        railGunSyncManager.UpdateTrackerState(chargingState, this, this.TargetId);
    }

    internal override void OnUnequip()
    {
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
