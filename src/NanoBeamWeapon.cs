/*
 * Nano beam weapon that builds its beam and effect objects, casts a ray from the muzzle on each
 * update, and turns beam contact into damage, or into healing for hits flagged hitTeamMate.
 * UpdateBeamWithFlags is the per-update entry. AttackTarget first refreshes timing and the
 * teammate lock. The raycast then fills a BeamHitState, and contact time per cube builds up in
 * m_MeltInfo or m_HealInfo. SendDamageMessages turns those totals into fire commands when the beam
 * stops or after more than 0.1 s, and a beam state command goes out on start or when a flush sends
 * nothing. Overclock changes rescale damage, heal and range from base values captured at
 * construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Simulation;

internal sealed class NanoBeamWeapon : WeaponController
{
    /// <summary>
    /// SetupStats reads Stats.ProjectileRange, which is available here because the base constructor
    /// runs first.
    /// </summary>
    internal NanoBeamWeapon(HealingDistributor targetingModule, NanoBeam data)
        : base(data)
    {
        ImpactEffects = data.hitEffects;
        m_TargetingModule = targetingModule;
        SetupStats(data);
    }

    internal bool IsActive()
    {
        return m_ChargingVFXActive;
    }

    void SetChargingVFXActive(bool active)
    {
        m_ChargingVFXActive = active;
    }

    /// <summary>
    /// Each stat is kept twice: the base value stays fixed for overclock scaling, and the current
    /// value is what the beam uses.
    /// </summary>
    void SetupStats(NanoBeam data)
    {
        m_BeamEffects = data.beamEffects;
        m_BaseBeamDamagePerSecond = m_BeamDamagePerSecond = data.beamStats.damagePerSecond;
        m_BaseBeamHealPerSecond = m_BeamHealPerSecond = data.beamStats.healPerSecond;
        m_BaseProjectileRange = m_ProjectileRange = Stats.ProjectileRange;
    }

    /// <summary>
    /// Order matters: CreateBeam sets m_BeamGFXController, which CreateImpactEffects and
    /// CreateMuzzleFlashes then fill in. The shoot counter starts at the running instance count, so
    /// instances reach the periodic search in FindClosestTeammate on different updates. From the
    /// 17th instance on, the counter already exceeds 15 and the first call searches.
    /// </summary>
    internal void Initialize(NanoBeam data)
    {
        Activate(data);
        CreateBeam();
        CreateImpactEffects();
        CreateMuzzleFlashes();
        m_ShootCounter = s_InstanceCount;
        s_InstanceCount++;
    }

    /// <summary>
    /// Scales from the base values rather than the current ones, so repeated level changes don't
    /// compound. Example: base damage 100 with nanoDamagePower 1.25 gives 125, and base heal 30
    /// with nanoHealPower 0.75 gives 22.5, floored to 22. Range is not floored.
    /// </summary>
    internal override void OnOverclockLevelChanged(OverclockerLevelData newLvl)
    {
        m_BeamDamagePerSecond = Mathf.FloorToInt((float) newLvl.nanoDamagePower*m_BaseBeamDamagePerSecond);
        m_BeamHealPerSecond = Mathf.FloorToInt((float) newLvl.nanoHealPower*m_BaseBeamHealPerSecond);
        m_ProjectileRange = newLvl.nanoRange*m_BaseProjectileRange;

        // Either target may be null when this runs; the new range is pushed only to those present.
        if (m_BeamGFXController != null)
        {
            m_BeamGFXController.MaxRange = m_ProjectileRange;
        }

        if (Raycast != null)
        {
            Raycast.SetMaxRange(m_ProjectileRange);
        }
    }

    /// <summary>
    /// The listener is registered only when IsEquipped is already true, and OnUnequip removes it
    /// again.
    /// </summary>
    internal override void OnEquip()
    {
        if (IsEquipped)
        {
            base.OnEquip();
            ProjectileFactory.AddImpactListener(OnBeamHitReceived);
        }
    }

    /// <summary>
    /// ProjectileFactory delivers hits for any beam, so only messages whose sender is this instance
    /// are used. A stopped message clears the hit target, and the visuals get Vector3.up and no
    /// cube.
    /// </summary>
    void OnBeamHitReceived(NanoBeamWeapon sender, BeamHitState message, Vector3 targetPosition)
    {
        if (this == sender)
        {
            sender.SetHitTarget(!message.stopped, targetPosition);

            float distance = Vector3.Distance(GetMuzzlePosition(), targetPosition);
            UpdateBeamVisuals(message, Vector3.up, distance, null);
        }
    }

    /// <summary>
    /// Parents the effect to the muzzle flash location with an identity local transform and leaves
    /// it inactive. CreateBeam places the beam the same way but leaves it active and keeps its
    /// NanoBeamGfxController.
    /// </summary>
    GameObject CreateEffect(GameObject prefab)
    {
        GameObject inst = UnityEngine.Object.Instantiate(prefab) as GameObject;
        inst.transform.parent = Effects.MuzzleFlashLocation;
        inst.transform.localPosition = Vector3.zero;
        inst.transform.localRotation = Quaternion.identity;
        inst.transform.localScale = Vector3.one;
        inst.SetActive(false);
        return inst;
    }

    void CreateBeam()
    {
        GameObject beamPrefab;

        // When TrackingPlayer is true, the _E prefab variant is used; the same choice repeats for
        // each effect below.
        if (TrackingPlayer)
        {
            beamPrefab = m_BeamEffects.BeamPrefab_E;
        }
        else
        {
            beamPrefab = m_BeamEffects.BeamPrefab;
        }

        GameObject inst = UnityEngine.Object.Instantiate(beamPrefab) as GameObject;
        inst.transform.parent = Effects.MuzzleFlashLocation;
        inst.transform.localPosition = Vector3.zero;
        inst.transform.localRotation = Quaternion.identity;
        inst.transform.localScale = Vector3.one;
        m_BeamGFXController = inst.GetComponent<NanoBeamGfxController>();
        m_BeamGFXController.Effects = m_BeamEffects;
        m_BeamGFXController.MaxRange = m_ProjectileRange;
    }

    /// <summary>
    /// Creates six effects. HitSelf and ImpactDust have a single prefab each, and the protonium and
    /// fusion shield effects come from the hit effects passed to the constructor, not from the beam
    /// effects.
    /// </summary>
    void CreateImpactEffects()
    {
        GameObject attackingObj;
        if (TrackingPlayer)
        {
            attackingObj = m_BeamEffects.SuccessfulImpactPrefab_E;
        }
        else
        {
            attackingObj = m_BeamEffects.SuccessfulImpactPrefab;
        }

        GameObject inst = CreateEffect(attackingObj);
        m_BeamGFXController.AttackingEffect = inst;

        GameObject healingObj;
        if (TrackingPlayer)
        {
            healingObj = m_BeamEffects.SuccessfulHealPrefab_E;
        }
        else
        {
            healingObj = m_BeamEffects.SuccessfulHealPrefab;
        }

        inst = CreateEffect(healingObj);
        m_BeamGFXController.HealingEffect = inst;

        inst = CreateEffect(m_BeamEffects.HitSelf);
        m_BeamGFXController.HitSelfEffect = inst;

        inst = CreateEffect(m_BeamEffects.ImpactDust);
        m_BeamGFXController.DustImpactEffect = inst;

        GameObject protoniumObj;
        if (TrackingPlayer)
        {
            protoniumObj = ImpactEffects.protoniumHitPrefab_E;
        }
        else
        {
            protoniumObj = ImpactEffects.protoniumHitPrefab;
        }

        inst = CreateEffect(protoniumObj);
        m_BeamGFXController.ProtoniumEffect = inst;

        GameObject fusionShieldObj;
        if (TrackingPlayer)
        {
            fusionShieldObj = ImpactEffects.fusionShieldHitPrefab_E;
        }
        else
        {
            fusionShieldObj = ImpactEffects.fusionShieldHitPrefab;
        }

        inst = CreateEffect(fusionShieldObj);
        m_BeamGFXController.FusionShieldEffect = inst;
    }

    void CreateMuzzleFlashes()
    {
        GameObject muzzleFlashObj;

        if (TrackingPlayer)
        {
            muzzleFlashObj = m_BeamEffects.MuzzleFlashPrefab_E;
        }
        else
        {
            muzzleFlashObj = m_BeamEffects.MuzzleFlashPrefab;
        }

        GameObject inst = CreateEffect(muzzleFlashObj);
        m_BeamGFXController.MuzzleFlash = inst;

        GameObject attackingObj;
        if (TrackingPlayer)
        {
            attackingObj = m_BeamEffects.MuzzleFlashAttackPrefab_E;
        }
        else
        {
            attackingObj = m_BeamEffects.MuzzleFlashAttackPrefab;
        }

        inst = CreateEffect(attackingObj);
        m_BeamGFXController.MuzzleFlashAttack = inst;
    }

    void SetHitTarget(bool hasHit, Vector3 hitPosition)
    {
        m_HasHitSomething = hasHit;
        m_HitPosition = hitPosition;
    }

    /// <summary>
    /// While a hit target is held, the free aim point is applied only in mount mode 0 before the
    /// rotation is applied; without a hit, base aiming runs.
    /// </summary>
    internal override void UpdateAim()
    {
        if (m_HasHitSomething)
        {
            if (WeaponMountMode == 0)
            {
                AimAtPointFree(m_HitPosition);
            }
            ApplyAimRotation();
        }
        else
        {
            base.UpdateAim();
        }
    }

    /// <summary>
    /// Builds a state snapshot stamped with the current game time and runs the command at once.
    /// </summary>
    void SendBeamMessage(Vector3 target, BeamHitState message)
    {
        NanoBeamStateData messageBuilder = new NanoBeamStateData(PlayerId, GetWeaponCell(), target, message.hitSomething,
            message.hitSelf, message.hitTeamMate, message.hitTarget,
            message.started, message.stopped, message.targetType, GameTime.GetTime());

        SendNanoBeamStateCommand beamMessage = GetContainerBuilder().Build<SendNanoBeamStateCommand>();
        beamMessage.Inject(messageBuilder);
        beamMessage.Execute();
    }

    /// <summary>
    /// Without forceSearch, the search runs only when the counter exceeds 15; calls in between
    /// increment it and return the outcome of the last search. An unforced search resets the
    /// counter to 0, so that path searches once every 17 calls, while a forced search leaves the
    /// counter as it is.
    /// </summary>
    bool FindClosestTeammate(bool forceSearch)
    {
        if (m_ShootCounter > 15 || forceSearch)
        {
            Vector3 muzzlePosition = GetMuzzlePosition();
            IList<int> teamMembers = GetImpactSpawner().GetTargetsInPlay(TargetType.Player);

            float distanceToClosestMine = float.PositiveInfinity;
            // Cleared before scanning, so a search that finds nobody returns false even if a
            // teammate was held before.
            m_ClosestMinePosition = null;

            foreach (int playerId in teamMembers)
            {
                // Skips the weapon's own TargetId, players that fail IsSameSlotAsPlayer, and
                // players for which the healing distributor reports no targets.
                if (playerId != TargetId && GetTargetSelector().IsSameSlotAsPlayer(TargetType.Player, playerId))
                {
                    int playerIndex = GetAudioPlayer().GetExtra(TargetType.Player, playerId);
                    if (m_TargetingModule.HasTargets(TargetType.Player, playerIndex))
                    {
                        Transform teamMember = GetMuzzleEffects().Get(TargetType.Player, playerIndex);
                        if (teamMember != null)
                        {
                            Vector3 memberPosition = teamMember.position;
                            Vector3 toMember = memberPosition - muzzlePosition;
                            float sqrDistance = toMember.sqrMagnitude;
                            // Compares squared lengths to avoid a square root; a member exactly at
                            // range is out.
                            bool inRange = sqrDistance < m_ProjectileRange * m_ProjectileRange;
                            if (inRange)
                            {
                                int ownIndex = GetAudioPlayer().GetExtra(TargetType.Player, GetTargetSelector().GetPlayerSlot());
                                Vector3 centerOfMass = GetMountController().GetRigidbody(TargetType.Player, ownIndex).worldCenterOfMass;
                                // Points from the own body's center of mass to the weapon origin,
                                // and is the same for every member in one search.
                                m_TeamMovementDirection = (Origin.position - centerOfMass).normalized;

                                toMember.Normalize();
                                // The dot product lies in -1..1, so the weight lies in 1..9 and
                                // favours members along that direction. Example: a member 10 units
                                // straight ahead scores 100/9 ≈ 11.1, one at the same distance
                                // straight behind scores 100, and the lowest score wins.
                                float weight = Vector3.Dot(toMember, m_TeamMovementDirection);
                                weight += 2.0f;
                                weight *= weight;
                                float score = sqrDistance / weight;

                                if (score < distanceToClosestMine)
                                {
                                    distanceToClosestMine = score;
                                    m_ClosestMinePosition = teamMember;
                                }
                            }
                        }
                    }
                }
            }

            if (!forceSearch)
            {
                m_ShootCounter = 0;
            }
        }
        else
        {
            m_ShootCounter++;
        }

        return m_ClosestMinePosition != null;
    }

    internal override void Simulate()
    {

    }

    /// <summary>
    /// Flushes the built-up contact into commands: a player fire command when there are player hits
    /// or any heal requests, then separate commands for team bases and fusion towers. The heal
    /// requests go with every command built. It returns true if any command ran, which tells the
    /// caller to skip the plain beam state message.
    /// </summary>
    bool SendDamageMessages(bool stopped)
    {
        bool attackedSomething = false;
        // The map is reused between flushes, so it is emptied first; the heal list is new on each
        // call.
        m_RayCastTargetMap.Clear();
        List<FireRequest> healRequests = new List<FireRequest>();

        PopulateProtoniumDataMessageMap(ref m_RayCastTargetMap);
        PopulateHealMessageMap(ref healRequests);

        if (m_RayCastTargetMap.ContainsKey(TargetType.Player) && m_RayCastTargetMap[TargetType.Player].Count > 0 || healRequests.Count > 0)
        {
            NanoBeamData playerDataMessageBuilder = new NanoBeamData(m_ShotContext.origin, m_ShotContext.hitPoint, m_ShotContext.hitTarget.GridPosition, m_ShotContext.targetId,
                                      m_ShotContext.isReflected, stopped, m_ShotContext.hitOffset, PlayerId, GetWeaponCell(), m_RayCastTargetMap[TargetType.Player], healRequests,
                                      m_ShotContext.timestamp);
            NanoBeamFireCommand playerHitMessage = GetContainerBuilder().Build<NanoBeamFireCommand>();
            playerHitMessage.Inject(playerDataMessageBuilder);
            playerHitMessage.Execute();

            attackedSomething = true;
        }

        if (m_RayCastTargetMap.ContainsKey(TargetType.TeamBase) && m_RayCastTargetMap[TargetType.TeamBase].Count > 0)
        {
            NanoBeamData teamBaseDataMessageBuilder = new NanoBeamData(m_ShotContext.origin, m_ShotContext.hitPoint, m_ShotContext.hitTarget.GridPosition, m_ShotContext.targetId,
                                      m_ShotContext.isReflected, stopped, m_ShotContext.hitOffset, PlayerId, GetWeaponCell(), m_RayCastTargetMap[TargetType.TeamBase], healRequests,
                                      m_ShotContext.timestamp);
            NanoBeamTeamBaseHitCommand teamBaseHitMessage = GetContainerBuilder().Build<NanoBeamTeamBaseHitCommand>();
            teamBaseHitMessage.Inject(teamBaseDataMessageBuilder);
            teamBaseHitMessage.Execute();

            attackedSomething = true;
        }

        if (m_RayCastTargetMap.ContainsKey(TargetType.FusionTower) && m_RayCastTargetMap[TargetType.FusionTower].Count > 0)
        {
            NanoBeamData fusionTowerDataMessageBuilder = new NanoBeamData(m_ShotContext.origin, m_ShotContext.hitPoint, m_ShotContext.hitTarget.GridPosition, m_ShotContext.targetId,
                                      m_ShotContext.isReflected, stopped, m_ShotContext.hitOffset, PlayerId, GetWeaponCell(), m_RayCastTargetMap[TargetType.FusionTower], healRequests,
                                      m_ShotContext.timestamp);
            FusionTowerFireCommand fusionTowerHitMessage = GetContainerBuilder().Build<FusionTowerFireCommand>();
            fusionTowerHitMessage.Inject(fusionTowerDataMessageBuilder);
            fusionTowerHitMessage.Execute();

            attackedSomething = true;
        }

        return attackedSomething;
    }

    /// <summary>
    /// Walks every TargetType value, then converts and clears the records of each type present, so
    /// contact time is never sent twice.
    /// </summary>
    void PopulateProtoniumDataMessageMap(ref Dictionary<TargetType, List<FireRequest>> rayCastTargetMap)
    {
        foreach (TargetType targetType in Enum.GetValues(typeof(TargetType)))
        {
            if (m_MeltInfo.ContainsKey(targetType))
            {
                PopulateProtoniumDataMessage(m_MeltInfo[targetType], targetType, ref rayCastTargetMap);
                m_MeltInfo[targetType].Clear();
            }
        }
    }

    void PopulateHealMessageMap(ref List<FireRequest> healRequests)
    {
        foreach (TargetType targetType in Enum.GetValues(typeof(TargetType)))
        {
            if (m_HealInfo.ContainsKey(targetType))
            {
                PopulateHealMessage(m_HealInfo[targetType], healRequests);
                m_HealInfo[targetType].Clear();
            }
        }
    }

    /// <summary>
    /// Replaces the list for this type even if nothing gets added. Targets unknown to
    /// GetAudioPlayer, or already dead, are skipped, and their contact time is dropped by the
    /// caller's Clear.
    /// </summary>
    void PopulateProtoniumDataMessage(Dictionary<int, TargetDamageRecord> targets, TargetType targetType,
        ref Dictionary<TargetType, List<FireRequest>> rayCastTargetMap)
    {
        rayCastTargetMap[targetType] = new List<FireRequest>();
        foreach (int targetId in targets.Keys)
        {
            if (!GetAudioPlayer().Contains(targetType, targetId))
            {
                continue;
            }

            int targetIndex = GetAudioPlayer().Get(targetType, targetId);
            if (GetImpactSpawner().IsTargetDead(targetType, targetIndex))
            {
                continue;
            }

            Dictionary<CubeData, int> damageMap = new Dictionary<CubeData, int>();
            Dictionary<CubeData, float> contributions = targets[targetId].contributions;

            ChunkStorage targetChunks = targets[targetId].profile;
            foreach (KeyValuePair<CubeData, float> valuePair in contributions)
            {
                float weight = valuePair.Value;
                // The weight is seconds of contact with that cube, so damage is the per-second
                // rate times that time, truncated. Example: 120 per second over 0.15 s gives 18,
                // while 0.005 s gives 0.6, truncated to 0.
                int damage = (int) (m_BeamDamagePerSecond*weight);
                GetDamageSystem().DistributeDamage(valuePair.Key, damage, Stats.DamageRatioPassedToChasis, Stats.DamageRatioConducted,
                    Stats.ProtoniumDamageScale, targetChunks, ref damageMap, targetType);
            }

            if (damageMap.Count > 0)
            {
                List<FireRequest> rayCastTargetMessage = rayCastTargetMap[targetType];
                // The list taken from the map is the same object, so hit events appended here land
                // in rayCastTargetMap.
                GetDamageSystem().CollectHitEvents(targetId, damageMap, ref rayCastTargetMessage, targetType, targetChunks);
            }
        }
    }

    /// <summary>
    /// Every heal target is looked up as a player, whatever type key it was stored under.
    /// </summary>
    void PopulateHealMessage(Dictionary<int, TargetDamageRecord> targets, List<FireRequest> healRequests)
    {
        foreach (int targetId in targets.Keys)
        {
            int targetIndex = GetAudioPlayer().Get(TargetType.Player, targetId);
            if (GetImpactSpawner().IsTargetDead(TargetType.Player, targetIndex))
            {
                continue;
            }

            // m_HealTargetMap is shared across targets, so it is emptied before each one.
            m_HealTargetMap.Clear();

            Dictionary<CubeData, float> healInfo = targets[targetId].contributions;
            foreach (KeyValuePair<CubeData, float> valuePair in healInfo)
            {
                float weight = valuePair.Value;
                // Heal rounds up, unlike damage: 40 per second over 0.12 s is 4.8, which becomes
                // 5, and any positive contact yields at least 1.
                int healPerSecond = Mathf.CeilToInt(m_BeamHealPerSecond*weight);
                m_TargetingModule.DistributeHealing(TargetType.Player, targetId, valuePair.Key, healPerSecond, ref m_HealTargetMap);
            }

            if (m_HealTargetMap.Count > 0)
            {
                m_TargetingModule.BuildHealRecords(targetId, m_HealTargetMap, healRequests);
            }
        }
    }

    /// <summary>
    /// Measures time since the previous call; m_LastShootTime starts at zero, so the first delta is
    /// the whole game time so far.
    /// </summary>
    void UpdateDeltaTime()
    {
        float currentTime = GameTime.GetTime();
        m_DeltaTime = currentTime - m_LastShootTime;
        m_LastShootTime = currentTime;
    }

    /// <summary>
    /// Runs first in each update so that m_DeltaTime is current before contact builds up. A start
    /// resets the flush timer and sets the charging flag, and a stop clears it.
    /// </summary>
    void AttackTarget(bool started, bool stopped, bool hasTarget)
    {
        UpdateDeltaTime();

        if (started)
        {
            m_TimeSinceLastShot = 0.0f;
            SetChargingVFXActive(true);
        }
        else
        {
            m_TimeSinceLastShot += m_DeltaTime;
        }

        if (stopped)
        {
            SetChargingVFXActive(false);
        }

        if (hasTarget)
        {
            if (stopped)
            {
                m_HasHitSomething = false;
            }
            else
            {
                // The starting update forces a search; later updates use the throttled one. While
                // a teammate is held, the hit position follows its transform on every update, even
                // when the search itself is skipped.
                m_HasHitSomething = FindClosestTeammate(started);
                if (m_ClosestMinePosition != null)
                {
                    m_HitPosition = m_ClosestMinePosition.position;
                }
            }
        }
        else
        {
            m_HasHitSomething = false;
        }
    }

    /// <summary>
    /// Per-update entry point: started marks the first update of a beam and stopped the last, and
    /// hasTarget allows the teammate lock in AttackTarget.
    /// </summary>
    internal void UpdateBeamWithFlags(bool started, bool stopped, bool hasTarget)
    {
        AttackTarget(started, stopped, hasTarget);

        BeamHitState messageInfo = new BeamHitState();
        messageInfo.started = started;
        messageInfo.stopped = stopped;
        CubeData hitCube;
        ChunkStorage targetChunks;
        Rigidbody rigidBody;
        Dictionary<int, TargetDamageRecord> meltTargets;
        Dictionary<int, TargetDamageRecord> healTargets;
        TargetDamageRecord newDetectionData;
        TargetDamageRecord newDetectionData2;
        float distance;
        Vector3 hitOffset;

        HitScan.RayInput rayQuery = new HitScan.RayInput();
        rayQuery.origin = GetMuzzlePosition();
        rayQuery.direction = VerticalTransform.forward;
        rayQuery.range = m_ProjectileRange;
        HitScan.RayResult rayResult;
        rayResult = new HitScan.RayResult();
        PopulateRaycastInfo(rayQuery, ref rayResult, messageInfo);
        // When nothing was hit, the beam length runs to the raycast aim point instead of the empty
        // hit point.
        distance = Vector3.Distance(rayResult.hitPoint, rayQuery.origin);

        if (!messageInfo.hitSomething)
        {
            distance = Vector3.Distance(rayQuery.origin, Raycast.aimPoint);
        }

        hitCube = null;
        targetChunks = null;
        rigidBody = null;
        hitOffset = Vector3.zero;

        // Self-hits are not resolved into a cube or recorded.
        if (messageInfo.hitTarget && !messageInfo.hitSelf)
        {
            targetChunks = GetShotSpawner().FindGrid(rayResult.targetType, rayResult.targetId);
            hitCube = BoundsUtility.FindCube(rayResult.hitInfo.hitCell, targetChunks);
            rigidBody = GetMountController().GetRigidbody(rayResult.targetType, rayResult.targetId);

            if (TargetTypeUtility.IsDamageable(rayResult.targetType))
            {
                // hitOffset starts as the world position of the hit cube and later becomes the hit
                // point's offset from it.
                hitOffset = VoxelMath.GetWorldPosition(hitCube.GridPosition, rigidBody, rayResult.targetType);
                // A teammate hit counts as a target only if the healing distributor has targets
                // for it, and never as hitSomething; protected hits count as neither.
                if (messageInfo.hitTeamMate)
                {
                    messageInfo.hitTarget = m_TargetingModule.HasTargets(rayResult.targetType, rayResult.targetId);
                    messageInfo.hitSomething = false;
                }

                if (rayResult.hitProtected)
                {
                    messageInfo.hitTarget = false;
                    messageInfo.hitSomething = false;
                }
            }

            // Per-type dictionaries are created on first contact and kept afterwards; only their
            // entries are cleared at each flush.
            if (!m_MeltInfo.ContainsKey(rayResult.targetType))
            {
                m_MeltInfo.Add(rayResult.targetType, new Dictionary<int, TargetDamageRecord>());
            }

            if (!m_HealInfo.ContainsKey(rayResult.targetType))
            {
                m_HealInfo.Add(rayResult.targetType, new Dictionary<int, TargetDamageRecord>());
            }

            meltTargets = m_MeltInfo[rayResult.targetType];
            healTargets = m_HealInfo[rayResult.targetType];
            if (messageInfo.hitTarget)
            {
                if (!messageInfo.hitTeamMate)
                {
                    if (!meltTargets.ContainsKey(rayResult.targetId))
                    {
                        newDetectionData = new TargetDamageRecord();
                        newDetectionData.profile = targetChunks;
                        newDetectionData.body = rigidBody;
                        meltTargets.Add(rayResult.targetId, newDetectionData);
                    }

                    // The starting update creates the record but adds no time; adding it would
                    // credit the whole gap since the previous update call.
                    if (!started)
                    {
                        AggregateDetectionInfo(meltTargets[rayResult.targetId], hitCube);
                    }
                }
                else
                {
                    if (!healTargets.ContainsKey(rayResult.targetId))
                    {
                        newDetectionData2 = new TargetDamageRecord();
                        newDetectionData2.profile = targetChunks;
                        newDetectionData2.body = rigidBody;
                        healTargets.Add(rayResult.targetId, newDetectionData2);
                    }

                    if (!started)
                    {
                        AggregateDetectionInfo(healTargets[rayResult.targetId], hitCube);
                    }
                }
            }

            // Keeps the last resolved hit for the next flush; every command in SendDamageMessages
            // reads these values, and updates without a target hit leave them unchanged.
            m_ShotContext.hitTarget = hitCube;
            m_ShotContext.hitOffset = rayResult.hitPoint - hitOffset;
            m_ShotContext.hitPoint = rayResult.hitPoint;
            m_ShotContext.origin = rayQuery.origin;
            m_ShotContext.isReflected = messageInfo.hitTeamMate;
            m_ShotContext.targetId = GetAudioPlayer().Get(rayResult.targetType, rayResult.targetId);
            m_ShotContext.targetType = rayResult.targetType;
            m_ShotContext.timestamp = GameTime.GetTime();
        }

        // Example: at 0.04 s per update, the timer reaches 0.08 after two updates and 0.12 after
        // three, so the third update flushes.
        if (started)
        {
            SendBeamMessage(rayResult.hitPoint, messageInfo);
        }
        else if (stopped)
        {
            if (!SendDamageMessages(true))
            {
                SendBeamMessage(rayResult.hitPoint, messageInfo);
            }
        }
        else if (m_TimeSinceLastShot > 0.1f)
        {
            if (!SendDamageMessages(false))
            {
                SendBeamMessage(rayResult.hitPoint, messageInfo);
            }

            m_TimeSinceLastShot = 0.0f;
        }

        UpdateBeamVisuals(messageInfo, rayResult.normal, distance, hitCube);

        RaiseHit(TargetId);
    }

    /// <summary>
    /// The parameter named targetPosition receives the hit normal from UpdateBeamWithFlags and
    /// Vector3.up from OnBeamHitReceived. The beam end lies along the weapon's forward axis at the
    /// given distance.
    /// </summary>
    void UpdateBeamVisuals(BeamHitState message, Vector3 targetPosition, float distance, CubeData hitCube)
    {
        Vector3 muzzlePosition = GetMuzzlePosition();
        Vector3 beamEnd = muzzlePosition + VerticalTransform.forward*distance;
        // The cooldown ticks with whether a non-self target was hit, and while it is active the
        // hit cube, possibly null, is attached.
        TickShotCooldown(message.hitTarget && !message.hitSelf);
        if (HasShotCooldown())
        {
            SetAttachment(hitCube);
        }
        if (message.started)
        {
            m_BeamGFXController.BeginBeam(beamEnd, distance, message, targetPosition);
        }
        else if (message.stopped)
        {
            m_BeamGFXController.StopBeam();
        }
        else
        {
            m_BeamGFXController.ApplyBeam(beamEnd, distance, message, targetPosition);
        }
    }

    /// <summary>
    /// Resets the flags, then casts on the enemy layer when TrackingPlayer is true and on the ally
    /// layer otherwise. Only damageable target types set hitTarget, hitSelf and hitTeamMate; other
    /// hits set just hitSomething and the type.
    /// </summary>
    void PopulateRaycastInfo(HitScan.RayInput data, ref HitScan.RayResult result, BeamHitState message)
    {
        message.hitSomething = false;
        message.hitTeamMate = false;
        message.hitTarget = false;
        message.targetType = TargetType.Environment;

        HitScan.Context services;
        services = new HitScan.Context();
        services.targetingSystem = GetTargetingSystem();
        services.targetSelector = GetTargetSelector();
        services.audioPlayer = GetAudioPlayer();
        services.shotSpawner = GetShotSpawner();
        string layerName;
        if (TrackingPlayer)
        {
            layerName = HitScan.EnemyLayerName;
        }
        else
        {
            layerName = HitScan.AllyLayerName;
        }

        services.layerName = layerName;
        services.targetId = TargetId;
        services.isAi = TrackingBot;
        bool hit = HitScan.Cast(ref data, ref services, ref result);
        if (hit)
        {
            message.hitSomething = true;
            message.targetType = result.targetType;

            if (TargetTypeUtility.IsDamageable(result.targetType))
            {
                message.hitTarget = true;
                message.hitSelf = result.hitSelf;
                message.hitTeamMate = result.hitOwnMachine;
            }
        }
    }

    /// <summary>
    /// Sums contact seconds per cube. Example: three updates of 0.02 s on one cube give a weight of
    /// 0.06.
    /// </summary>
    void AggregateDetectionInfo(TargetDamageRecord record, CubeData hitCube)
    {
        if (record.contributions.ContainsKey(hitCube))
        {
            record.contributions[hitCube] += m_DeltaTime;
        }
        else
        {
            record.contributions.Add(hitCube, m_DeltaTime);
        }
    }

    /// <summary>
    /// Mirrors OnEquip: removes the hit listener, deactivates the beam graphics and drops all
    /// built-up contact and the held teammate, so nothing carries over to the next equip.
    /// </summary>
    internal override void OnUnequip()
    {
        if (IsEquipped)
        {
            ProjectileFactory.RemoveImpactListener(OnBeamHitReceived);

            if (m_BeamGFXController != null)
            {
                m_BeamGFXController.Deactivate();
            }

            m_ChargingVFXActive = false;
            m_MeltInfo.Clear();
            m_HealInfo.Clear();
            m_ClosestMinePosition = null;
            m_HasHitSomething = false;
            base.OnUnequip();
        }
    }

    HealingDistributor m_TargetingModule;

    NanoBeamGfxController m_BeamGFXController;

    BeamEffects m_BeamEffects;

    /// <summary>
    /// Shared by all instances and only incremented, in Initialize.
    /// </summary>
    static int s_InstanceCount;

    /// <summary>
    /// Throttle counter for FindClosestTeammate.
    /// </summary>
    int m_ShootCounter;
    /// <summary>
    /// Seconds since the last flush or beam start.
    /// </summary>
    float m_TimeSinceLastShot;
    float m_DeltaTime;
    float m_LastShootTime;

    bool m_HasHitSomething;
    Vector3 m_HitPosition;

    /// <summary>
    /// Transform of the teammate chosen by the last search, or null.
    /// </summary>
    Transform m_ClosestMinePosition;

    int m_BeamDamagePerSecond;
    int m_BeamHealPerSecond;
    float m_ProjectileRange;

    int m_BaseBeamDamagePerSecond;
    int m_BaseBeamHealPerSecond;
    float m_BaseProjectileRange;

    bool m_ChargingVFXActive;

    Vector3 m_TeamMovementDirection = Vector3.forward;

    /// <summary>
    /// Maps target type, then target id, to the contact record of damage hits waiting for a flush.
    /// </summary>
    Dictionary<TargetType, Dictionary<int, TargetDamageRecord>> m_MeltInfo =
        new Dictionary<TargetType, Dictionary<int, TargetDamageRecord>>();

    /// <summary>
    /// Same layout for hits flagged hitTeamMate that are waiting for a heal flush.
    /// </summary>
    Dictionary<TargetType, Dictionary<int, TargetDamageRecord>> m_HealInfo =
        new Dictionary<TargetType, Dictionary<int, TargetDamageRecord>>();

    Dictionary<TargetType, List<FireRequest>> m_RayCastTargetMap = new Dictionary<TargetType, List<FireRequest>>();
    Dictionary<CubeData, int> m_HealTargetMap = new Dictionary<CubeData, int>();

    /// <summary>
    /// Last resolved hit; one instance is reused across all updates.
    /// </summary>
    ShotContext m_ShotContext = new ShotContext();

    private sealed class ShotContext
    {
        public Vector3 origin;
        public Vector3 hitPoint;
        public Vector3 hitOffset;
        public bool isReflected;
        public CubeData hitTarget;
        public int targetId;
        public TargetType targetType;
        public float timestamp;
    }

    private sealed class TargetDamageRecord
    {
        public ChunkStorage profile;
        public Rigidbody body;
        /// <summary>
        /// Seconds of beam contact per cube since the last flush.
        /// </summary>
        public Dictionary<CubeData, float> contributions = new Dictionary<CubeData, float>();
    }
}
