/*
 * Controls one tesla ram cube: a row of blades that deploy and retract, deal melee damage on
 * collision and play pooled impact effects. Initialize reads settings from the CubeTeslaRam, finds
 * the owning machine and player slot, and preallocates effects. It also subscribes to shot and
 * flag events, which Deactivate and Restart remove and add again. HandleCollisionEnter plays an
 * environment effect or, on a hostile damageable target, raycasts to the hit cube, sends damage
 * commands, drops a blade and starts a one-second cooldown. RetractToHealth and ExtendToHealth
 * make the number of blades follow the ram cube's own health.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Simulation;
using UnityEngine;

sealed class TeslaRamController
{
    TargetObjectProvider targetObjectProvider;
    BodyLookup bodyLookup;
    CameraProbe cameraProbe;
    TargetTransformRegistry transformRegistry;
    TargetAssignments targetAssignments;
    TargetIndexTable targetIndexTable;
    CubeDamageDistributor damageDistributor;
    ICommandFactory commandFactory;
    GameObjectPool pool;
    WeaponFireDispatcher weaponFireDispatcher;
    TimedFlagTracker flagTracker;
    ButtonService2 buttonService;

    /// <summary>
    /// Voxel cell of the ram's parent cube in its own machine grid, computed once in Initialize and
    /// used to look up its CubeData.
    /// </summary>
    Byte3 gridPosition;
    /// <summary>
    /// playerIndex is the slot that targetIndexTable maps from machineIndex, the owning machine's
    /// target id.
    /// </summary>
    int playerIndex;
    int machineIndex;
    /// <summary>
    /// Only the local player's ram gets a Rigidbody and uses LayerIndex02 for deployed blades.
    /// </summary>
    bool isLocalPlayer;
    bool isEnemy;
    CubeData cube;

    Transform cachedTransform;
    /// <summary>
    /// Local pose captured in Initialize and reapplied by RestoreTransform.
    /// </summary>
    Vector3 transformCachedLocalPosition;
    Quaternion transformCachedLocalRotation;

    float forceMagnitude;
    /// <summary>
    /// Number of active blades. Blades are added and removed at the end, so indices 0 to count-1
    /// are the deployed ones.
    /// </summary>
    int numberOfDeployBlades;
    /// <summary>
    /// damage is always derived from baseDamage, and protoniumDamageScale from
    /// baseProtoniumDamageScale, so repeated scaling never compounds.
    /// </summary>
    int damage;
    int baseDamage;
    float baseProtoniumDamageScale;
    float damageRatioPassedToChassis;
    float damageRatioConducted;
    float protoniumDamageScale;

    GameObject[] leftArmBeams;
    GameObject[] rightArmBeams;
    GameObject[] teslaBlades;
    Animation bladeAnimation;

    Collider[] boundsColliders;
    Collider[] leftArmProtoniumPanels;
    Collider[] rightArmProtoniumPanels;

    /// <summary>
    /// Health fraction thresholds; GetNumberBladesFromHealth turns the cube's health into a blade
    /// count with them.
    /// </summary>
    float[] healthPercents;
    bool isInitialized;
    CameraShake cameraShake;
    TeslaRamEffects myEffects;

    /// <summary>
    /// Environment impact effects grouped by the GameObject that caused them, so they can follow
    /// that contact and be recycled with it.
    /// </summary>
    System.Collections.Generic.Dictionary<GameObject, System.Collections.Generic.List<GameObject>> collisionEffects =
        new System.Collections.Generic.Dictionary<GameObject, System.Collections.Generic.List<GameObject>>();

    /// <summary>
    /// Set to false after a damaging hit; ImpactCooldown sets it back to true.
    /// </summary>
    bool canDealDamage = true;
    /// <summary>
    /// Starting value only; SendDamage overwrites it with a tenth of the cube's health before each
    /// self hit.
    /// </summary>
    int selfDamage = 50;
    /// <summary>
    /// The query and result are reused for every raycast rather than created per hit.
    /// </summary>
    CubeRaycaster.RaycastQuery raycastQuery = new CubeRaycaster.RaycastQuery();
    CubeRaycaster.RaycastResult raycastResult = default(CubeRaycaster.RaycastResult);
    /// <summary>
    /// Layer for deployed blade colliders; removed blades go to LayerIndex18 instead.
    /// </summary>
    int deployedLayer = Layers.LayerIndex04;

    public TeslaRamController(
        CameraProbe cameraProbe,
        TargetTransformRegistry transformRegistry,
        TargetAssignments targetAssignments,
        TargetIndexTable targetIndexTable,
        BodyLookup bodyLookup,
        TargetObjectProvider targetObjectProvider,
        CubeDamageDistributor damageDistributor,
        ICommandFactory commandFactory,
        GameObjectPool pool,
        WeaponFireDispatcher weaponFireDispatcher,
        TimedFlagTracker flagTracker,
        ButtonService2 buttonService)
    {
        this.cameraProbe = cameraProbe;
        this.transformRegistry = transformRegistry;
        this.targetAssignments = targetAssignments;
        this.targetIndexTable = targetIndexTable;
        this.bodyLookup = bodyLookup;
        this.targetObjectProvider = targetObjectProvider;
        this.damageDistributor = damageDistributor;
        this.commandFactory = commandFactory;
        this.pool = pool;
        this.weaponFireDispatcher = weaponFireDispatcher;
        this.flagTracker = flagTracker;
        this.buttonService = buttonService;
    }

    void PlayActivation()
    {
        bladeAnimation.Play();
        PlayEnabledAudio();
    }

    /// <summary>
    /// Must run before the other methods, because they use the cached transform, settings and
    /// arrays set here. It sets isInitialized, which Restart and Deactivate check.
    /// </summary>
    internal void Initialize(CubeTeslaRam master)
    {
        cachedTransform = master.transform;
        transformCachedLocalPosition = cachedTransform.localPosition;
        transformCachedLocalRotation = cachedTransform.localRotation;

        // The ram's root object identifies its machine; that machine's target id is then mapped to
        // a player slot. isEnemy, the negation of IsSameSlotAsPlayer for that slot, selects the E
        // variants of the effect prefabs.
        GameObject owner = GameObjectUtility.GetRootObject(cachedTransform);
        machineIndex = targetObjectProvider.FindTargetId(TargetType.Player, owner);
        playerIndex = targetIndexTable.Get(TargetType.Player, machineIndex);
        isEnemy = !targetAssignments.IsSameSlotAsPlayer(TargetType.Player, playerIndex);
        isLocalPlayer = targetAssignments.IsPlayerSlot(playerIndex);

        // The body has gravity off and all motion frozen, so it only supplies collision callbacks.
        // Continuous dynamic detection keeps fast contacts from being missed.
        if (isLocalPlayer)
        {
            Rigidbody rigidbody = master.gameObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.isKinematic = false;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            deployedLayer = Layers.LayerIndex02;
        }

        // Looks up the ram's own CubeData from its cell; its Health drives blade counts and self
        // damage.
        gridPosition = new Byte3(VoxelMath.ToVoxelCoordinate(cachedTransform.parent.localPosition, TargetType.Player));
        cube = BoundsUtility.FindCube(gridPosition, cameraProbe.FindGrid(TargetType.Player, machineIndex));

        ReadCubeSettings(master);
        SetupEffects();

        cameraShake = Camera.main.GetComponent<CameraShake>();
        weaponFireDispatcher.AddShotListener(OnShotFired);
        flagTracker.Subscribe(playerIndex, this);
        // Counts every blade as deployed without changing whether it is active; Restart instead
        // deploys them one by one from zero.
        numberOfDeployBlades = teslaBlades.Length;
        isInitialized = true;
        // PlayActivation stays registered with the button service until CancelEnableSequence
        // removes it.
        buttonService.Add(PlayActivation);
    }

    public void ApplyOverclockerLevel(OverclockerLevelData levelData)
    {
        // For example, a teslaDamage of 1.5 with a baseDamage of 100 gives 150, and 1.25 × 7 =
        // 8.75 floors to 8.
        damage = Mathf.FloorToInt(levelData.teslaDamage * baseDamage);
    }

    internal void SetProtoniumScale(float scaleValue)
    {
        // Uses the same pattern as the level scaling: the result is always base × value and never
        // compounds.
        protoniumDamageScale = scaleValue * baseProtoniumDamageScale;
    }

    /// <summary>
    /// Resets the count to zero and then deploys every blade in order, switching on each blade, its
    /// arm beams and its layers. Does nothing before Initialize.
    /// </summary>
    public void Restart()
    {
        if (isInitialized)
        {
            weaponFireDispatcher.AddShotListener(OnShotFired);
            flagTracker.Subscribe(playerIndex, this);
            numberOfDeployBlades = 0;
            DeployBlades(teslaBlades.Length);
            PlayActivation();
        }
    }

    public void CancelEnableSequence()
    {
        buttonService.Remove(PlayActivation);
    }

    /// <summary>
    /// Every controller listens to the shared dispatcher; only the one passed as the sender plays
    /// the impact at the given position and loses a blade.
    /// </summary>
    void OnShotFired(TeslaRamController controller, Vector3 position, TargetType targetType)
    {
        if (controller == this)
        {
            PlayImpact(position, Quaternion.identity, targetType);
            RemoveBlade();
        }
    }

    /// <summary>
    /// Reverses Restart: drops the subscriptions, hides every deployed blade and recycles all
    /// tracked environment effects.
    /// </summary>
    public void Deactivate()
    {
        if (isInitialized)
        {
            weaponFireDispatcher.RemoveShotListener(OnShotFired);
            flagTracker.Unsubscribe(playerIndex, this);
            RemoveBlades(numberOfDeployBlades);
            RecycleAllOldCollisionEffects();
        }
    }

    void RecycleAllOldCollisionEffects()
    {
        foreach (List<GameObject> hitCols in collisionEffects.Values)
        {
            foreach(GameObject hitEffect in hitCols)
            {
                RecycleCollisionEffect(hitEffect);
            }
        }
        // The dictionary is cleared after the loops, because removing entries while enumerating it
        // would throw.
        collisionEffects.Clear();
    }

    public void RestoreTransform()
    {
        cachedTransform.localPosition = transformCachedLocalPosition;
        cachedTransform.localRotation = transformCachedLocalRotation;
    }

    void ReadCubeSettings(CubeTeslaRam master)
    {
        forceMagnitude = master.forceMagnitude;
        baseDamage = damage = master.damage;
        damageRatioPassedToChassis = master.DamageRatioPassedToChassis;
        damageRatioConducted = master.DamageRatioConducted;
        baseProtoniumDamageScale = protoniumDamageScale = master.ProtoniumDamageScale;
        myEffects = master.effects;
        leftArmBeams = master.renderers.leftArm;
        rightArmBeams = master.renderers.rightArm;
        teslaBlades = master.renderers.blades;
        boundsColliders = master.colliders.blades;
        leftArmProtoniumPanels = master.colliders.leftArm;
        rightArmProtoniumPanels = master.colliders.rightArm;
        healthPercents = master.healthPercents;
        bladeAnimation = master.animation;
    }

    void SetupEffects()
    {
        // Preallocates one of each impact prefab, picking the E variants the same way PlayImpact
        // does, so the first hit finds them already pooled.
        pool.Preallocate(isEnemy
                            ? myEffects.protoniumImpactE
                            : myEffects.protoniumImpact,
                            1, OnImpactCreate);

        pool.Preallocate(isEnemy
                            ? myEffects.impactEffectPrefabE
                            : myEffects.impactEffectPrefab,
                            1, OnImpactCreate);

        pool.Preallocate(Prefabs.TESLA_ON_IMPACT, 1, 5, OnAudioCreate);
    }

    /// <summary>
    /// Pooled impacts start inactive and get an AutoRecycleBehaviour bound to this pool, so they
    /// return to it on their own.
    /// </summary>
    void OnImpactCreate(GameObject obj)
    {
        obj.SetActive(false);
        AutoRecycleBehaviour recycleBehaviour = obj.AddComponent<AutoRecycleBehaviour>();
        recycleBehaviour.SetPool(pool);
    }

    /// <summary>
    /// Audio objects also get a DisableAfterTime with a life of 2, and their recycler is bound to
    /// the same pool id 1 that PlayAudio uses.
    /// </summary>
    void OnAudioCreate(GameObject obj)
    {
        obj.SetActive(false);
        DisableAfterTime deactivate = obj.AddComponent<DisableAfterTime>();
        deactivate.life = 2f;
        AutoRecycleBehaviour recycleBehaviour = obj.AddComponent<AutoRecycleBehaviour>();
        recycleBehaviour.SetPool(pool, 1);
    }

    /// <summary>
    /// Uses only the first contact. Returns true when the hit object is hostile: for a team base
    /// when IsPlayerAt is false for its slot, and otherwise when IsSameSlotAsPlayer is false.
    /// targetIndex is set before either return.
    /// </summary>
    bool DamageBlade(Collision collision, TargetType targetType, out int targetIndex)
    {
        Collider otherCol = collision.contacts[0].otherCollider;
        GameObject owner = GameObjectUtility.GetRootObject(otherCol.transform);
        targetIndex = targetObjectProvider.FindTargetId(targetType, owner);
        int otherPlayerIndex = targetIndexTable.Get(targetType, targetIndex);
        if (targetType == TargetType.TeamBase)
            return !targetAssignments.IsPlayerAt(otherPlayerIndex);
        return !targetAssignments.IsSameSlotAsPlayer(targetType, otherPlayerIndex);
    }

    CubeData FindHitCube(Vector3 contactPoint, Rigidbody otherBody, ChunkStorage chunkStorage, Vector3 direction, TargetType targetType)
    {
        // Casts up to 10 units from the contact point along the given direction into the target's
        // chunk storage; returns null when no cube is hit.
        raycastQuery.Configure(contactPoint, otherBody, cachedTransform.position, direction, 10f, chunkStorage, targetType, null);
        if (CubeRaycaster.TryRaycastCube(raycastQuery, ref raycastResult))
            return BoundsUtility.FindCube(raycastResult.hitCell, chunkStorage);
        return null;
    }

    private void DealDamage(int id, Transform otherTransform, Vector3 impactPoint, TargetType targetType)
    {
        ChunkStorage chunkStorage = cameraProbe.FindGrid(targetType, id);
        Transform targetTransform = transformRegistry.Get(targetType, id);
        Rigidbody otherBody = bodyLookup.GetRigidbody(targetType, id);
        // The ray points from the impact point toward the target transform's origin.
        Vector3 direction = (targetTransform.position - impactPoint).normalized;

        CubeData hitCube = FindHitCube(impactPoint, otherBody, chunkStorage, direction, targetType);
        // If the ray finds no cube, no damage is sent, no effect plays and the blade is kept.
        if (hitCube == null)
            return;

        // Damage is sent first; the impact effect, blade loss, camera shake and knockback follow
        // only once a cube has been found.
        SendDamage(id, hitCube, impactPoint, chunkStorage, otherBody, targetType);
        PlayImpact(cachedTransform.position, Quaternion.identity, targetType);
        RemoveBlade();
        ShakeCamera();
        AddForceAtContactPoint(otherTransform, impactPoint);
    }

	/// <summary>
	/// Points from the ram toward the contact and has length forceMagnitude; a forceMagnitude of 50
	/// gives an impulse of 50 whatever the distance.
	/// </summary>
	Vector3 CalculateImpactForce (Vector3 contactPoint)
	{
		Vector3 dir = (contactPoint - cachedTransform.position).normalized;
		return dir * forceMagnitude;
	}

	void AddForceAtContactPoint(Transform otherTransform, Vector3 contactPoint)
	{
        // Only a non-kinematic body found on the hit object or its parents receives the impulse.
        Rigidbody rb = GameObjectUtility.FindRigidbodyInParents(otherTransform);
		bool hasBodyAttached = rb != null;
		if(hasBodyAttached && !rb.isKinematic)
			rb.AddForceAtPosition(CalculateImpactForce(contactPoint), contactPoint, ForceMode.Impulse);
	}

	/// <summary>
	/// Adds a protonium effect only for team bases and fusion towers; the regular impact and the
	/// audio always play.
	/// </summary>
	void PlayImpact(Vector3 contactPoint, Quaternion contactRotation, TargetType targetType)
	{
		GameObject protoniumEffect = null;
		GameObject impact = null;
		if (isEnemy)
		{
			if (targetType == TargetType.TeamBase || targetType == TargetType.FusionTower)
				protoniumEffect = myEffects.protoniumImpactE;
			impact = myEffects.impactEffectPrefabE;
		}
		else
		{
			if (targetType == TargetType.TeamBase || targetType == TargetType.FusionTower)
				protoniumEffect = myEffects.protoniumImpact;
			impact = myEffects.impactEffectPrefab;
		}

		if (protoniumEffect != null)
			PlayingImpact(contactPoint, contactRotation, protoniumEffect);

		PlayingImpact(contactPoint, contactRotation, impact);
		PlayAudio(contactPoint);
	}

	private void PlayingImpact(Vector3 contactPoint, Quaternion contactRotation, GameObject impact)
	{
		GameObject impactInstance = pool.Use(impact, null, OnImpactCreate);
		impactInstance.SetActive(true);
		impactInstance.transform.position = contactPoint;
		impactInstance.transform.rotation = contactRotation;
		impactInstance.particleSystem.Play(true);
	}

	private void PlayAudio(Vector3 contactPoint)
	{
		// Takes from pool id 1, where SetupEffects preallocated the audio prefab.
		GameObject impactAudio = pool.Use(Prefabs.TESLA_ON_IMPACT, 1, null, OnAudioCreate);
		impactAudio.SetActive(true);
        impactAudio.transform.position = contactPoint;
        // The sound is posted on the pooled object, so it plays at the contact point.
        Fabric.EventManager.Instance.PostEvent(myEffects.AudioOnImpact, Fabric.EventAction.PlaySound, null, impactAudio);
	}

    /// <summary>
    /// Decrements first, so the index hidden is the last deployed blade; with no blades deployed
    /// nothing happens.
    /// </summary>
    void RemoveBlade()
    {
        if (numberOfDeployBlades >= 1)
        {
            numberOfDeployBlades--;
            teslaBlades[numberOfDeployBlades].SetActive(false);
            leftArmBeams[numberOfDeployBlades].SetActive(false);
            rightArmBeams[numberOfDeployBlades].SetActive(false);
            SetBladeLayers(numberOfDeployBlades, false);
        }
    }

    /// <summary>
    /// Activates the blade at the current count and then increments; once every blade is deployed,
    /// further calls do nothing.
    /// </summary>
    void DeployBlade()
    {
        if (numberOfDeployBlades < teslaBlades.Length)
        {
            teslaBlades[numberOfDeployBlades].SetActive(true);
            leftArmBeams[numberOfDeployBlades].SetActive(true);
            rightArmBeams[numberOfDeployBlades].SetActive(true);
            SetBladeLayers(numberOfDeployBlades, true);
            numberOfDeployBlades++;
        }
    }

    /// <summary>
    /// Each blade has two bounds colliders, at index*2 and index*2+1; only the local player's are
    /// switched. The previous blade's pair gets the opposite layer. Deploying blade 2 puts
    /// colliders 4 and 5 on the deployed layer and 2 and 3 on LayerIndex18, and removing it
    /// reverses both. So only the outermost deployed blade's bounds colliders stay on the deployed
    /// layer. Protonium panels, one per blade, are switched for every player.
    /// </summary>
    void SetBladeLayers(int index, bool deployed)
    {
        int layer = deployed ? deployedLayer : Layers.LayerIndex18;
        int previousLayer = !deployed ? deployedLayer : Layers.LayerIndex18;

        if (isLocalPlayer)
        {
            boundsColliders[index*2 + 1].gameObject.layer = layer;
            boundsColliders[index*2].gameObject.layer = layer;
            if (index > 0)
            {
                int previous = (index - 1)*2;
                boundsColliders[previous].gameObject.layer = previousLayer;
                boundsColliders[previous + 1].gameObject.layer = previousLayer;
            }
        }
        leftArmProtoniumPanels[index].gameObject.layer = layer;
        rightArmProtoniumPanels[index].gameObject.layer = layer;
    }

    /// <summary>
    /// Uses only the first contact. Environment hits always play an effect, even with no blades or
    /// during the cooldown. Other hits need the cooldown to be over, at least one blade and a
    /// damageable target type; otherwise nothing happens.
    /// </summary>
    internal void HandleCollisionEnter(Collision collision)
    {
        int otherLayer = collision.contacts[0].otherCollider.gameObject.layer;
        // Bit test against the mask: an object on layer 9 tests bit 512.
        if (((1 << otherLayer) & HitScan.EnvironmentLayerMask) != 0)
            PlayEnvironmentImpact(collision);
        else if (canDealDamage && numberOfDeployBlades > 0)
        {
            Collider otherCollider = collision.contacts[0].otherCollider;
            Vector3 contactPoint = collision.contacts[0].point;
            TargetType targetType = TargetTypeUtility.FromLayer(otherLayer);
            if (TargetTypeUtility.IsDamageable(targetType))
                contactPoint = TryDealDamage(collision, otherCollider, contactPoint, targetType);
        }
    }

	/// <summary>
	/// A hostile hit deals damage and starts the cooldown coroutine; a friendly hit only plays an
	/// environment effect.
	/// </summary>
	Vector3 TryDealDamage(Collision collision, Collider otherCollider, Vector3 contactPoint, TargetType targetType)
	{
		int targetIndex;
		if (DamageBlade(collision, targetType, out targetIndex))
		{
			DealDamage(targetIndex, otherCollider.transform, contactPoint, targetType);
			// The cooldown starts even when DealDamage returned early because no cube was hit.
			canDealDamage = false;
			TaskRunner.Instance.Run(ImpactCooldown(), true);
		}
		else
			PlayEnvironmentImpact(collision);
		return contactPoint;
	}

    /// <summary>
    /// Files the effect under the colliding object, so UpdateImpactPositions and
    /// ReleaseImpactEffects can find it; one object can collect several effects.
    /// </summary>
    void PlayEnvironmentImpact(Collision collision)
    {
		GameObject impactInstance = pool.Use(myEffects.environmentImpactPrefab);
        impactInstance.SetActive(true);
        impactInstance.transform.position = collision.contacts[0].point;
        impactInstance.particleSystem.Play(true);
        if (!collisionEffects.ContainsKey(collision.gameObject))
            collisionEffects.Add(collision.gameObject, new List<GameObject>());
        collisionEffects[collision.gameObject].Add(impactInstance);
    }

    void RecycleCollisionEffect(GameObject hitEffect)
    {
        hitEffect.particleSystem.Stop(true);
        pool.Recycle(hitEffect);
    }

    /// <summary>
    /// Moves every effect filed under this object to its current first contact point; objects with
    /// no entry are ignored.
    /// </summary>
    public void UpdateImpactPositions(Collision collision)
    {
        List<GameObject> currentColl;
        if (collisionEffects.TryGetValue(collision.gameObject, out currentColl))
        {
            for (int i = 0; i < currentColl.Count; i++)
            {
                currentColl[i].transform.position = collision.contacts[0].point;
            }
        }
    }

    /// <summary>
    /// Recycles this object's effects and removes its entry; does nothing when there is none.
    /// </summary>
    internal void ReleaseImpactEffects(Collision collision)
    {
        List<GameObject> currentColl;
        if (collisionEffects.TryGetValue(collision.gameObject, out currentColl))
        {
            for (int i = 0; i < currentColl.Count; i++)
            {
                RecycleCollisionEffect(currentColl[i]);
            }
            collisionEffects.Remove(collision.gameObject);
        }
    }

    /// <summary>
    /// Waits one frame before adding the first delta, then adds frame times until they reach one
    /// second, then allows damage again.
    /// </summary>
    IEnumerator ImpactCooldown()
    {
        float elapsed = 0;
        while (elapsed < 1f)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }
        canDealDamage = true;
    }

    /// <summary>
    /// Spreads the damage over the target's cubes, turns it into hit requests, and sends one
    /// command chosen by target type.
    /// </summary>
    void SendDamage(int targetIndex, CubeData hitCube, Vector3 contactPoint, ChunkStorage chunkStorage, Rigidbody otherBody, TargetType targetType)
    {
        Dictionary<CubeData, int> damagedCubes = damageDistributor.CalculateDamage(
            hitCube,
            damage,
            damageRatioPassedToChassis,
            damageRatioConducted,
            protoniumDamageScale,
            chunkStorage,
            otherBody,
            targetType);
        List<FireRequest> hits = new List<FireRequest>();
        damageDistributor.CollectHitEvents(targetIndex, damagedCubes, ref hits, targetType, chunkStorage);
        Vector3 forceVector = CalculateImpactForce(contactPoint);

        // The ram damages its own cube only while that cube is at full health, by a tenth of its
        // health using integer division: 500 gives 50 and 99 gives 9. The self hit uses no chassis
        // or conduction ratios.
        if (cube.Health == cube.MaxHealth)
        {
            selfDamage = cube.Health / 10;
            ChunkStorage ownStorage = cameraProbe.FindGrid(TargetType.Player, machineIndex);
            List<FireRequest> selfHits = new List<FireRequest>();
            Rigidbody ownBody = bodyLookup.GetRigidbody(TargetType.Player, machineIndex);
            Dictionary<CubeData, int> selfDamagedCubes = damageDistributor.CalculateDamage(
                cube, selfDamage, 0f, 0f, protoniumDamageScale, ownStorage, ownBody, TargetType.Player);
            damageDistributor.CollectHitEvents(machineIndex, selfDamagedCubes, ref selfHits, TargetType.Player, ownStorage);
            TimedEffectSource selfSource = new TimedEffectSource(cachedTransform.position, contactPoint, forceVector, machineIndex, gridPosition, selfHits, GameTime.GetTime());
            FireWeaponAtPlayerCommand selfCommand = commandFactory.Build<FireWeaponAtPlayerCommand>();
            selfCommand.Inject(selfSource);
            selfCommand.Execute();
        }

        // No command is sent when there are no hits, or when the target is not a team base, player
        // or fusion tower.
        if (hits.Count > 0)
        {
            TimedEffectSource source = new TimedEffectSource(cachedTransform.position, contactPoint, forceVector, machineIndex, gridPosition, hits, GameTime.GetTime());
            if (targetType == TargetType.TeamBase)
            {
                WeaponImpactSpawnSlave baseCommand = commandFactory.Build<WeaponImpactSpawnSlave>();
                baseCommand.Inject(source);
                baseCommand.Execute();
            }
            else if (targetType == TargetType.Player)
            {
                FireWeaponAtPlayerCommand playerCommand = commandFactory.Build<FireWeaponAtPlayerCommand>();
                playerCommand.Inject(source);
                playerCommand.Execute();
            }
            else if (targetType == TargetType.FusionTower)
            {
                FireWeaponAtTowerCommand towerCommand = commandFactory.Build<FireWeaponAtTowerCommand>();
                towerCommand.Inject(source);
                towerCommand.Execute();
            }
        }
    }

    /// <summary>
    /// Can only remove blades; ExtendToHealth can only add them.
    /// </summary>
    public void RetractToHealth()
    {
        int updatedNumBlades = GetNumberBladesFromHealth();

        if (updatedNumBlades < numberOfDeployBlades)
            RemoveBlades(numberOfDeployBlades - updatedNumBlades);
    }

    public void ExtendToHealth()
    {
        int updatedNumBlades = GetNumberBladesFromHealth();

        if (updatedNumBlades > numberOfDeployBlades)
            DeployBlades(updatedNumBlades - numberOfDeployBlades);
    }

    /// <summary>
    /// Returns the index of the first threshold the health fraction is below, or the array length
    /// if it is below none. With thresholds {0.25, 0.5, 0.75}, a health of 60/100 = 0.6 first falls
    /// below 0.75 and gives 2, while 100/100 gives 3.
    /// </summary>
    private int GetNumberBladesFromHealth()
    {
        float percent = (float)cube.Health / (float)cube.MaxHealth;
        int index = 0;
        while (index < healthPercents.Length)
        {
            if (percent < healthPercents[index])
                return index;
            index++;
        }
        return healthPercents.Length;
    }

    private void RemoveBlades(int count)
    {
        for (int i = 0; i < count; i++)
            RemoveBlade();
    }

    private void DeployBlades(int count)
    {
        for (int i = 0; i < count; i++)
            DeployBlade();
    }

    /// <summary>
    /// Shakes only if the main camera had a CameraShake at Initialize; duration is clamped to
    /// 0–10.1 and magnitude to 0–15.
    /// </summary>
    void ShakeCamera()
    {
        if (cameraShake != null)
        {
            float duration = Mathf.Clamp(myEffects.CameraShakeDuration, 0f, 10.1f);
            float magnitude = Mathf.Clamp(myEffects.CameraShakeMag, 0f, 15f);
            cameraShake.StartShake(duration, magnitude);
        }
    }

    void PlayEnabledAudio()
    {
        // Posted on the ram's own object when PlayActivation runs.
        Fabric.EventManager.Instance.PostEvent(myEffects.AudioOnEnabled, Fabric.EventAction.PlaySound, null, cachedTransform.gameObject);
    }
}
