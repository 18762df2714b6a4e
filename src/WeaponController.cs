/*
 * Serves as the base for a weapon turret: aiming its pivots, tracking its motion, spawning
 * muzzle-flash effects and routing hits by target type. The constructor reads settings from the
 * BaseWeapon. Initialize must supply the services, because SetTarget reads the target selector,
 * OnEquip reads the input events and the three hit commands are built there. Activate captures the
 * rest pose and the raycast, and then equips. Each Tick, UpdateAim computes target angles in the
 * origin's local space, ApplyAimRotation steps the current angles toward them, and
 * CalculateGunVelocity smooths the motion. Fire spawns pooled flashes, and RaiseHit stamps the
 * time and notifies the listeners added with Listen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

internal abstract class WeaponController
{
    /// <summary>
    /// When this is not null, OnEquip registers this weapon with it and OnUnequip unregisters it.
    /// </summary>
    internal ControllerBase controller;
    internal bool isWithinRange;
    internal Transform origin;
    internal WeaponInfo weaponStats;
    internal WeaponAccuracy weaponAccuracy;
    /// <summary>
    /// Set by OnHitFlagChanged. While true, Fire returns without spawning anything.
    /// </summary>
    protected bool isLockedOnBot;
    /// <summary>
    /// Comes from IsPlayerSlot in SetTarget. It decides whether the hit-flag handler is added on
    /// equip and removed on unequip.
    /// </summary>
    protected bool isTrackingEnabled;
    protected bool isTrackingBot;
    /// <summary>
    /// When true, Fire and PreallocateMuzzleFlash use the _E muzzle-flash prefab.
    /// </summary>
    protected bool isTrackingPlayer;
    /// <summary>
    /// Both ids stay -1 until SetTarget or SetOwner is called.
    /// </summary>
    protected int playerId;
    protected int TargetId;
    protected GameObjectPool objectPool;
    protected ZoomInputComponent Events;
    protected WeaponFireDispatcher ProjectileFactory;
    protected WeaponEffects weaponEffects;
    protected WeaponHitEffects impactEffects;
    protected CameraShake cameraShake;
    protected WeaponRaycast weaponRaycast;
    protected bool IsEquipped;
    private FireWeaponAtPlayerCommand playerHandler;
    private WeaponImpactSpawnSlave playerHandler_Success;
    private FireWeaponAtTowerCommand playerImpactHandler_Fusion;
    /// <summary>
    /// The rest rotations are captured in PlayerResetInternal. ApplyAimRotation restores them every
    /// frame before rotating by the absolute current angle, so rotations do not pile up from frame
    /// to frame.
    /// </summary>
    private Quaternion origHorizDir;
    private Quaternion origVertDir;
    /// <summary>
    /// Target and current angles are in radians. After each step, ApplyAimRotation wraps the
    /// current angles back into about -π to π.
    /// </summary>
    private float horizTargetAngle;
    private float vertTargetAngle;
    private float currentHorizontalAngle;
    private float currentVerticalAngle;
    private float spread;
    /// <summary>
    /// Holds float.MinValue until the first RaiseHit stores Time.time.
    /// </summary>
    private float lastTimeReceivedFire;
    private Vector3 gunVelocity;
    private Vector3 gunAngularVelocity;
    private Vector3 lastGunPosition;
    private Vector3 lastGunEuler;
    /// <summary>
    /// Set to 2 when a shot fires and lowered by one on each unfired tick. HasShotCooldown is
    /// therefore true for the fire tick and one tick after it: 2, then 1, then 0.
    /// </summary>
    private int shotCooldownFrames;
    private WeaponMoveLimits moveLimits;
    protected MountMode weaponMountMode;
    public Transform HorizontalTransform;
    public Transform VerticalTransform;
    /// <summary>
    /// The baseline is captured once, so scaling never compounds. With a base of 1.5,
    /// ScaleProtoniumDamage(2) gives 3, and a later ScaleProtoniumDamage(3) gives 4.5, not 9.
    /// </summary>
    private float originalProtoniumDamageScale;
    /// <summary>
    /// Starts as a private no-op, so RaiseHit can invoke it without a null check. Removing the
    /// handlers that outside code added cannot leave it empty.
    /// </summary>
    private Action<int> OnFire;
    private Byte3 originalLocalPos;
    private CubeInput input;
    /// <summary>
    /// True when either axis had to be limited to one frame's maximum step.
    /// </summary>
    private bool rotatedLastFrame;
    /// <summary>
    /// Holds the squared angular speed in degrees squared per second squared, not its square root.
    /// </summary>
    private float speedOnFire;
    private TargetObjectProvider targetingSystem;
    private BodyLookup mountController;
    private CameraProbe shotSpawner;
    private TargetAssignments targetSelector;
    private TargetIndexTable audioPlayer;
    private ITargetRegistry impactSpawner;
    private TargetTransformRegistry muzzleEffects;
    private CubeDamageDistributor damageSystem;
    private ICommandFactory containerBuilder;
    /// <summary>
    /// Cleared at the start of every UpdateAim and set when either axis's target is more than one
    /// frame's step from its current angle.
    /// </summary>
    private bool aimChanged;
    private CubeInstance cube;
    private CubeData attachment;
    internal abstract void Simulate();
    /// <summary>
    /// SetVariables must run first, because the damage-scale baseline is read from the weaponStats
    /// it assigns.
    /// </summary>
    internal WeaponController(BaseWeapon weapon)
    {
        this.playerId = -1;
        this.TargetId = -1;
        this.lastTimeReceivedFire = float.MinValue;
        this.gunVelocity = Vector3.zero;
        this.gunAngularVelocity = Vector3.zero;
        this.OnFire = new Action<int>(WeaponController.EmptyProcessOnFire);
        this.SetVariables(weapon);
        this.originalProtoniumDamageScale = this.weaponStats.ProtoniumDamageScale;
    }
    /// <summary>
    /// Synchronized locks on the instance, so concurrent Listen and Unlisten calls cannot lose each
    /// other's update to the delegate chain.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void Listen(Action<int> onFire)
    {
        this.OnFire = (Action<int>)Delegate.Combine(this.OnFire, onFire);
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void Unlisten(Action<int> onFire)
    {
        this.OnFire = (Action<int>)Delegate.Remove(this.OnFire, onFire);
    }
    private void AddByte3Offset(Byte3 offset)
    {
        this.originalLocalPos = offset;
    }
    internal Byte3 GetByte3Offset()
    {
        return this.originalLocalPos;
    }
    internal void SetSpread(float spreadInDegrees)
    {
        this.spread = spreadInDegrees;
    }
    internal Vector3 GetLinearVelocity()
    {
        return this.gunVelocity;
    }
    internal Vector3 GetAngularVelocity()
    {
        return this.gunAngularVelocity;
    }
    internal CubeInput GetCubeInput()
    {
        return this.input;
    }
    private void SetCubeInput(CubeInput input)
    {
        this.input = input;
    }
    internal float GetLastFireTime()
    {
        return this.lastTimeReceivedFire;
    }
    public bool IsMoving()
    {
        return this.rotatedLastFrame;
    }
    private void SetMoving(bool state)
    {
        this.rotatedLastFrame = state;
    }
    public float GetAngularSpeed()
    {
        return this.speedOnFire;
    }
    private void SetAngularSpeed(float speed)
    {
        this.speedOnFire = speed;
    }
    private void SetTargetingSystem(TargetObjectProvider system)
    {
        this.targetingSystem = system;
    }
    protected TargetObjectProvider GetTargetingSystem()
    {
        return this.targetingSystem;
    }
    private void SetMountController(BodyLookup controller)
    {
        this.mountController = controller;
    }
    protected BodyLookup GetMountController()
    {
        return this.mountController;
    }
    private void SetShotSpawner(CameraProbe spawner)
    {
        this.shotSpawner = spawner;
    }
    protected CameraProbe GetShotSpawner()
    {
        return this.shotSpawner;
    }
    private void SetTargetSelector(TargetAssignments selector)
    {
        this.targetSelector = selector;
    }
    protected TargetAssignments GetTargetSelector()
    {
        return this.targetSelector;
    }
    private void SetAudioPlayer(TargetIndexTable player)
    {
        this.audioPlayer = player;
    }
    protected TargetIndexTable GetAudioPlayer()
    {
        return this.audioPlayer;
    }
    private void SetImpactSpawner(ITargetRegistry spawner)
    {
        this.impactSpawner = spawner;
    }
    protected ITargetRegistry GetImpactSpawner()
    {
        return this.impactSpawner;
    }
    private void SetMuzzleEffects(TargetTransformRegistry effects)
    {
        this.muzzleEffects = effects;
    }
    protected TargetTransformRegistry GetMuzzleEffects()
    {
        return this.muzzleEffects;
    }
    private void SetDamageSystem(CubeDamageDistributor system)
    {
        this.damageSystem = system;
    }
    protected CubeDamageDistributor GetDamageSystem()
    {
        return this.damageSystem;
    }
    private void SetContainerBuilder(ICommandFactory builder)
    {
        this.containerBuilder = builder;
    }
    protected ICommandFactory GetContainerBuilder()
    {
        return this.containerBuilder;
    }
    protected bool IsAimChanged()
    {
        return this.aimChanged;
    }
    private void SetAimChanged(bool changed)
    {
        this.aimChanged = changed;
    }
    protected CubeInstance GetCubeInstance()
    {
        return this.cube;
    }
    private void SetCubeInstance(CubeInstance cube)
    {
        this.cube = cube;
    }
    internal bool HasShotCooldown()
    {
        return this.shotCooldownFrames > 0;
    }
    /// <summary>
    /// Decrements without a floor. Extra unfired ticks push the count below zero, and
    /// HasShotCooldown still reports false then.
    /// </summary>
    internal void TickShotCooldown(bool fired)
    {
        if (fired)
        {
            this.shotCooldownFrames = 2;
        }
        else
        {
            this.shotCooldownFrames--;
        }
    }
    public CubeData GetAttachment()
    {
        return this.attachment;
    }
    protected void SetAttachment(CubeData data)
    {
        this.attachment = data;
    }
    internal virtual void OnOverclockLevelChanged(OverclockerLevelData overclockerLevelData)
    {
    }
    internal void ScaleProtoniumDamage(float scale)
    {
        this.weaponStats.ProtoniumDamageScale = this.originalProtoniumDamageScale * scale;
    }
    /// <summary>
    /// Stores the shared services and builds one command for each hit kind that ApplyHitToTarget
    /// can route. It must precede SetTarget and Activate, which use the target selector and Events.
    /// </summary>
    internal void Initialize(GameObjectPool Pool, ZoomInputComponent _events, TargetObjectProvider _targetingSystem, BodyLookup _mountController, CameraProbe _shotSpawner, WeaponFireDispatcher _projectileFactory, ITargetRegistry _impactSpawner, TargetAssignments _targetSelector, TargetIndexTable _audioPlayer, TargetTransformRegistry _muzzleEffects, CubeDamageDistributor _damageSystem, ICommandFactory _objectGraph)
    {
        this.objectPool = Pool;
        this.Events = _events;
        this.SetShotSpawner(_shotSpawner);
        this.SetMountController(_mountController);
        this.SetTargetingSystem(_targetingSystem);
        this.ProjectileFactory = _projectileFactory;
        this.SetImpactSpawner(_impactSpawner);
        this.SetMuzzleEffects(_muzzleEffects);
        this.SetTargetSelector(_targetSelector);
        this.SetAudioPlayer(_audioPlayer);
        this.SetDamageSystem(_damageSystem);
        this.SetContainerBuilder(_objectGraph);
        this.playerHandler = _objectGraph.Build<FireWeaponAtPlayerCommand>();
        this.playerHandler_Success = _objectGraph.Build<WeaponImpactSpawnSlave>();
        this.playerImpactHandler_Fusion = _objectGraph.Build<FireWeaponAtTowerCommand>();
    }
    /// <summary>
    /// The camera shake comes from Camera.main and may be null; ShakeCamera checks for that. Each
    /// construction adds a new CubeInput component to the weapon's object.
    /// </summary>
    private void SetVariables(BaseWeapon weapon)
    {
        this.origin = weapon.GetComponent<Transform>();
        this.moveLimits = weapon.MoveLimits;
        this.weaponStats = weapon.WeaponStats;
        this.weaponAccuracy = weapon.Accuracy;
        this.weaponEffects = weapon.Effects;
        this.weaponMountMode = weapon.MountingMode;
        this.HorizontalTransform = weapon.HorizontalTransform;
        this.VerticalTransform = weapon.VerticalTransform;
        this.cameraShake = Camera.main.GetComponent<CameraShake>();
        this.SetCubeInput(weapon.gameObject.AddComponent<CubeInput>());
        this.SetCubeInstance(weapon.GetComponent<CubeInstance>());
    }
    /// <summary>
    /// isTrackingEnabled marks a player slot. isTrackingPlayer is true when the target slot is not
    /// the same slot as the player's. isTrackingBot depends on this weapon's own body, not on the
    /// index.
    /// </summary>
    internal void SetTarget(int index, int playerId)
    {
        this.TargetId = index;
        this.playerId = playerId;
        this.isTrackingEnabled = this.GetTargetSelector().IsPlayerSlot(this.TargetId);
        this.isTrackingBot = this.IsTrackingBot();
        this.isTrackingPlayer = !this.GetTargetSelector().IsSameSlotAsPlayer(TargetType.Player, this.TargetId);
    }
    /// <summary>
    /// ownerId becomes TargetId and machineIndex becomes playerId, through the same flag logic as
    /// SetTarget.
    /// </summary>
    internal void SetOwner(int ownerId, int machineIndex)
    {
        this.SetTarget(ownerId, machineIndex);
    }
    /// <summary>
    /// The rest pose and raycast are captured before equipping, so UpdateAim has a raycast to read
    /// on the first Tick.
    /// </summary>
    internal void Activate(BaseWeapon weapon)
    {
        this.PlayerResetInternal();
        this.IsEquipped = true;
        this.OnEquip();
    }
    /// <summary>
    /// Does nothing unless Activate has set IsEquipped. The hit-flag handler is added only for
    /// tracking-enabled weapons, matching the removal in OnUnequip.
    /// </summary>
    internal virtual void OnEquip()
    {
        if (this.IsEquipped)
        {
            if (this.controller != null)
            {
                this.controller.RegisterWeapon(this);
            }
            if (this.isTrackingEnabled)
            {
                this.Events.AddInputHandler(new Action<HitFlag, float>(this.OnHitFlagChanged));
            }
        }
    }
    /// <summary>
    /// Also clears the attachment and resets the shot cooldown, so a re-equip starts with no
    /// cooldown pending.
    /// </summary>
    internal virtual void OnUnequip()
    {
        if (this.IsEquipped)
        {
            if (this.isTrackingEnabled)
            {
                this.Events.RemoveInputHandler(new Action<HitFlag, float>(this.OnHitFlagChanged));
            }
            if (this.controller != null)
            {
                this.controller.UnregisterWeapon(this);
            }
            this.SetAttachment(null);
            this.shotCooldownFrames = 0;
        }
    }
    internal virtual void OnHitFlagChanged(HitFlag flag, float distance)
    {
        // Any flag other than None counts as locked and blocks Fire until a None flag arrives.
        this.isLockedOnBot = flag != HitFlag.None;
    }
    /// <summary>
    /// Two instances are pooled. The prefab is picked by the same isTrackingPlayer test that Fire
    /// uses, though Fire also falls back when the _E prefab is null.
    /// </summary>
    protected void PreallocateMuzzleFlash()
    {
        if (this.isTrackingPlayer)
        {
            this.objectPool.Preallocate(this.weaponEffects.MuzzleFlashPrefab_E, 2, new Action<GameObject>(this.RecycleMuzzleFlash));
        }
        else
        {
            this.objectPool.Preallocate(this.weaponEffects.MuzzleFlashPrefab, 2, new Action<GameObject>(this.RecycleMuzzleFlash));
        }
    }
    /// <summary>
    /// Exceptions are logged and swallowed, so Activate still equips even if a capture, such as the
    /// raycast, was not reached.
    /// </summary>
    protected virtual void PlayerResetInternal()
    {
        try
        {
            // The origin's local position is converted to a voxel coordinate and kept as the Byte3
            // offset that the GetWeaponCell family returns.
            this.AddByte3Offset(new Byte3(VoxelMath.ToVoxelCoordinate(this.origin.localPosition, TargetType.Player)));
            this.lastGunPosition = this.origin.position;
            this.origHorizDir = this.HorizontalTransform.localRotation;
            if (this.VerticalTransform != null)
            {
                this.origVertDir = this.VerticalTransform.localRotation;
            }
            this.weaponRaycast = this.GetWeaponRaycast();
            // The raycast's reach is limited to the projectile range from the weapon stats.
            this.weaponRaycast.SetMaxRange(this.weaponStats.ProjectileRange);
        }
        catch (Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }
    }
    private WeaponRaycast GetWeaponRaycast()
    {
        GameObject gameObject = GameObjectUtility.FindRigidbodyParent(this.origin);
        return gameObject.GetComponent<WeaponRaycast>();
    }
    /// <summary>
    /// The mount mode picks the aiming math. Any other mode leaves the old targets in place, but
    /// ApplyAimRotation still runs and keeps stepping toward them.
    /// </summary>
    internal virtual void UpdateAim()
    {
        this.SetAimChanged(false);
        this.SetMoving(false);
        if (this.weaponMountMode == MountMode.MountVertical)
        {
            this.AimAtPointFree(this.weaponRaycast.aimPoint);
        }
        else if (this.weaponMountMode == MountMode.MountHorizontal)
        {
            this.AimAtPointHorizontal(this.weaponRaycast.aimPoint);
        }
        this.ApplyAimRotation();
    }
    /// <summary>
    /// Free mount: the vector from the pivot to the point is turned into the origin's local frame.
    /// Yaw is the angle from forward in the XZ plane, signed by x; for (1,0,1) that is acos(0.707)
    /// = 0.785 rad. The change test uses the unclamped angle, and the result is then clamped to the
    /// limits converted to radians.
    /// </summary>
    protected void AimAtPointFree(Vector3 worldPosition)
    {
        float num;
        float num2;
        Vector3 zero = Vector3.zero;
        Vector3 vector = worldPosition - (this.VerticalTransform != null ? this.VerticalTransform : this.HorizontalTransform).position;
        Quaternion quaternion = Quaternion.Inverse(this.origin.rotation);
        zero = quaternion * vector;
        float num3 = this.weaponStats.AimSpeed * Time.deltaTime * Mathf.Deg2Rad;
        if (this.HorizontalTransform != null)
        {
            Vector3 vector2 = zero;
            vector2.y = 0f;
            vector2.Normalize();
            num = Vector3.Dot(vector2, Vector3.right);
            num = Math.Sign(num);
            num2 = Vector3.Dot(vector2, Vector3.forward);
            num2 = Mathf.Clamp(num2, -1f, 1f);
            num = Mathf.Acos(num2) * num;
            float num4 = this.moveLimits.MinHorizAngle * Mathf.Deg2Rad;
            float num5 = this.moveLimits.MaxHorizAngle * Mathf.Deg2Rad;
            float num6 = Mathf.Abs(num - this.currentHorizontalAngle);
            this.SetAimChanged(this.IsAimChanged() | num6 > num3);
            num = Mathf.Clamp(num, num4, num5);
            this.horizTargetAngle = num;
        }
        // Pitch is the angle between the direction and its flattened copy, signed by its up
        // component. For (0,1,1) that is 0.785 rad. The limits bound this elevation, and it is
        // stored negated as -0.785, which is why the change test compares -num9.
        if (this.VerticalTransform != null)
        {
            Vector3 vector3 = zero;
            Vector3 vector4 = vector3;
            vector4.y = 0f;
            vector4.Normalize();
            vector3.Normalize();
            float num7 = Vector3.Dot(Vector3.up, vector3);
            num7 = Mathf.Sign(num7);
            float num8 = Vector3.Dot(vector3, vector4);
            num8 = Mathf.Clamp(num8, -1f, 1f);
            float num9 = Mathf.Acos(num8) * num7;
            float num10 = this.moveLimits.MinVerticalAngle * Mathf.Deg2Rad;
            float num11 = this.moveLimits.MaxVerticalAngle * Mathf.Deg2Rad;
            float num12 = Mathf.Abs(-num9 - this.currentVerticalAngle);
            this.SetAimChanged(this.IsAimChanged() | num12 > num3);
            num9 = Mathf.Clamp(num9, num10, num11);
            num9 *= -1f;
            this.vertTargetAngle = num9;
        }
    }
    /// <summary>
    /// Horizontal mount: yaw is the angle from up in the XY plane, in degrees, signed opposite to
    /// x. For (1,1,0) that is 45°, which becomes -45° and then -0.785 rad. Here the limits are
    /// applied in degrees, before the conversion.
    /// </summary>
    protected void AimAtPointHorizontal(Vector3 worldPosition)
    {
        float num;
        float num2;
        Vector3 zero = Vector3.zero;
        Vector3 vector = worldPosition - (this.VerticalTransform != null ? this.VerticalTransform : this.HorizontalTransform).position;
        Quaternion quaternion = Quaternion.Inverse(this.origin.rotation);
        zero = quaternion * vector;
        float num3 = this.weaponStats.AimSpeed * Time.deltaTime * Mathf.Deg2Rad;
        if (this.HorizontalTransform != null)
        {
            Vector3 vector2 = zero;
            vector2.z = 0f;
            vector2.Normalize();
            num = Vector3.Angle(vector2, Vector3.up);
            float num4 = Vector3.Dot(vector2, Vector3.right);
            num4 = Mathf.Sign(num4) * -1f;
            float num5 = Mathf.Abs(num * Mathf.Deg2Rad - this.currentHorizontalAngle);
            this.SetAimChanged(this.IsAimChanged() | num5 > num3);
            num = Mathf.Clamp(num * num4, this.moveLimits.MinHorizAngle, this.moveLimits.MaxHorizAngle);
            num *= Mathf.Deg2Rad;
            this.horizTargetAngle = num;
        }
        // Pitch is the angle from up in the YZ plane, signed opposite to z, clamped in degrees and
        // then converted to radians.
        if (this.VerticalTransform != null)
        {
            Vector3 vector3 = zero;
            vector3.x = 0f;
            vector3.Normalize();
            num2 = Vector3.Angle(vector3, Vector3.up);
            float num6 = Vector3.Dot(vector3, Vector3.forward);
            num6 = Mathf.Sign(num6) * -1f;
            float num7 = Mathf.Abs(num2 * Mathf.Deg2Rad - this.currentVerticalAngle);
            this.SetAimChanged(this.IsAimChanged() | num7 > num3);
            num2 = Mathf.Clamp(num2 * num6, this.moveLimits.MinVerticalAngle, this.moveLimits.MaxVerticalAngle);
            num2 *= Mathf.Deg2Rad;
            this.vertTargetAngle = num2;
        }
    }
    /// <summary>
    /// The step per frame is AimSpeed × deltaTime in radians; with AimSpeed 90 and deltaTime 0.02
    /// that is 1.8°, or 0.0314 rad. For an axis whose limits span more than 359°, the path through
    /// the wrap is also tried and the shorter one kept.
    /// </summary>
    protected void ApplyAimRotation()
    {
        float num = this.weaponStats.AimSpeed * Time.deltaTime * Mathf.Deg2Rad;
        float num2 = 6.28318548f * Mathf.Sign(this.horizTargetAngle);
        float num3 = 6.28318548f * Mathf.Sign(this.vertTargetAngle);
        bool flag = this.moveLimits.MaxHorizAngle - this.moveLimits.MinHorizAngle > 359f;
        bool flag2 = this.moveLimits.MaxVerticalAngle - this.moveLimits.MinVerticalAngle > 359f;
        float num4 = this.horizTargetAngle - this.currentHorizontalAngle;
        if (flag)
        {
            // For example, a target of 3.0 from a current of -3.0 gives a direct 6.0, but the
            // wrapped 3.0 - 6.283 + 3.0 = -0.283 is shorter, so the turn is -0.283.
            num2 = this.horizTargetAngle - num2 - this.currentHorizontalAngle;
            if (Mathf.Abs(num2) < Mathf.Abs(num4))
            {
                num4 = num2;
            }
        }
        if (num4 < -num || num4 > num)
        {
            num4 = num * Mathf.Sign(num4);
            this.rotatedLastFrame = true;
        }
        float num5 = this.vertTargetAngle - this.currentVerticalAngle;
        if (flag2)
        {
            num3 = this.vertTargetAngle - num3 - this.currentVerticalAngle;
            if (Mathf.Abs(num3) < Mathf.Abs(num5))
            {
                num5 = num3;
            }
        }
        if (num5 < -num || num5 > num)
        {
            num5 = num * Mathf.Sign(num5);
            this.rotatedLastFrame = true;
        }
        // One axis stepping 0.0314 rad in 0.02 s gives (0.0314² / 0.0004) × 57.3² ≈ 8100, which is
        // 90².
        this.speedOnFire = (num4 * num4 + num5 * num5) / (Time.deltaTime * Time.deltaTime) * 57.29578f * 57.29578f;
        this.currentHorizontalAngle += num4;
        this.currentVerticalAngle += num5;
        if (Mathf.Abs(this.currentHorizontalAngle) > Mathf.PI)
        {
            this.currentHorizontalAngle -= 6.28318548f * Mathf.Sign(this.currentHorizontalAngle);
        }
        if (Mathf.Abs(this.currentVerticalAngle) > Mathf.PI)
        {
            this.currentVerticalAngle -= 6.28318548f * Mathf.Sign(this.currentVerticalAngle);
        }
        if (this.HorizontalTransform != null)
        {
            this.HorizontalTransform.localRotation = this.origHorizDir;
        }
        if (this.VerticalTransform != null)
        {
            this.VerticalTransform.localRotation = this.origVertDir;
        }
        // The extra pitch is 9 / distance degrees, where distance runs from the camera to the aim
        // point; at 90 units it adds 0.1°.
        float num6 = Vector3.Distance(Camera.main.transform.position, this.weaponRaycast.aimPoint);
        if (this.HorizontalTransform != null)
        {
            this.HorizontalTransform.Rotate(this.HorizontalTransform.up, this.currentHorizontalAngle * 57.29578f, Space.Self);
        }
        if (this.VerticalTransform != null)
        {
            this.VerticalTransform.Rotate(this.VerticalTransform.right, this.currentVerticalAngle * 57.29578f + 9f / num6, Space.Self);
        }
    }
    /// <summary>
    /// The offset is perpendicular to the given direction, turned by a random angle around it, with
    /// length tan(spread) times a random factor. For a unit direction with factor 1 and a spread of
    /// 5°, the offset is 0.0875 and the result is 5° off axis.
    /// </summary>
    protected Vector3 GetSpreadDirection(Vector3 targetPosition)
    {
        float num = RandomUtil.RandomRecoilFactor();
        float num2 = RandomUtil.RandomAngle();
        float d = Mathf.Tan(this.spread * Mathf.Deg2Rad);
        Vector3 arbitraryPerpendicular = this.GetArbitraryPerpendicular(targetPosition);
        Vector3 vector = Quaternion.AngleAxis(num2, targetPosition) * arbitraryPerpendicular;
        Vector3 vector2 = d * num * vector;
        return (targetPosition + vector2).normalized;
    }
    /// <summary>
    /// For a unit input the squared cross length is sin²θ, so below 0.1, within about 18.4° of
    /// vertical, forward is used in place of up.
    /// </summary>
    private Vector3 GetArbitraryPerpendicular(Vector3 originalVector)
    {
        Vector3 vector = Vector3.Cross(originalVector, Vector3.up);
        if (vector.sqrMagnitude < 0.1f)
        {
            vector = Vector3.Cross(originalVector, Vector3.forward);
        }
        return vector.normalized;
    }
    /// <summary>
    /// This is a per-frame finite difference blended half-and-half with the previous value. Moving
    /// 0.1 in 0.02 s gives 5, and a previous 3 becomes 4. Euler deltas past ±180° are wrapped, so
    /// 359° to 1° reads as +2°, not -358°.
    /// </summary>
    private void CalculateGunVelocity()
    {
        int i = 0;
        float num = 1f / Time.deltaTime;
        Vector3 vector = this.origin.position - this.lastGunPosition;
        this.lastGunPosition = this.origin.position;
        Vector3 a = vector * num;
        this.gunVelocity = this.gunVelocity * 0.5f + a * 0.5f;
        Vector3 vector2 = this.origin.rotation.eulerAngles - this.lastGunEuler;
        this.lastGunEuler = this.origin.rotation.eulerAngles;
        while (i < 3)
        {
            if (Mathf.Abs(vector2[i]) > 180f)
            {
                vector2[i] -= 360f * Mathf.Sign(vector2[i]);
            }
            i++;
        }
        Vector3 a2 = vector2 * num;
        this.gunAngularVelocity = this.gunAngularVelocity * 0.5f + a2 * 0.5f;
    }
    /// <summary>
    /// Runs on a pooled instance: it deactivates it and attaches an AutoRecycleBehaviour that is
    /// pointed back at this pool.
    /// </summary>
    protected void RecycleMuzzleFlash(GameObject instance)
    {
        instance.SetActive(false);
        AutoRecycleBehaviour autoRecycleBehaviour = instance.AddComponent<AutoRecycleBehaviour>();
        autoRecycleBehaviour.SetPool(this.objectPool);
    }
    /// <summary>
    /// When isTrackingPlayer is set but there is no _E prefab, Fire falls through to the normal
    /// prefab. A second flash is taken only when a second location exists. If no first instance was
    /// obtained, an error is logged and nothing is shown.
    /// </summary>
    internal void Fire()
    {
        if (this.origin.gameObject.activeSelf && !this.isLockedOnBot)
        {
            GameObject gameObject = null;
            GameObject gameObject2 = null;
            if (this.isTrackingPlayer && this.weaponEffects.MuzzleFlashPrefab_E != null)
            {
                gameObject = this.objectPool.Use(this.weaponEffects.MuzzleFlashPrefab_E, null, new Action<GameObject>(this.RecycleMuzzleFlash));
                if (this.weaponEffects.SecondMuzzleFlashLocation != null)
                {
                    gameObject2 = this.objectPool.Use(this.weaponEffects.MuzzleFlashPrefab_E, null, new Action<GameObject>(this.RecycleMuzzleFlash));
                }
            }
            else if (this.weaponEffects.MuzzleFlashPrefab != null)
            {
                gameObject = this.objectPool.Use(this.weaponEffects.MuzzleFlashPrefab, null, new Action<GameObject>(this.RecycleMuzzleFlash));
                if (this.weaponEffects.SecondMuzzleFlashLocation != null)
                {
                    gameObject2 = this.objectPool.Use(this.weaponEffects.MuzzleFlashPrefab, null, new Action<GameObject>(this.RecycleMuzzleFlash));
                }
            }
            if (gameObject == null)
            {
                Utility.Console.LogError(StringResolver.ResolveString(85288809));
                return;
            }
            this.PostProcessOnFire(this.weaponEffects.MuzzleFlashLocation, gameObject);
            if (gameObject2 != null)
            {
                // The second flash runs through DelayedInvoke on TaskRunner, after
                // SecondEffectDelay seconds.
                TaskRunner.Instance.Run(this.DelayedInvoke(this.weaponEffects.SecondEffectDelay, delegate
                {
                    this.PostProcessOnFire(this.weaponEffects.SecondMuzzleFlashLocation, gameObject2);
                }), true);
            }
        }
    }
    /// <summary>
    /// The flash is parented under the vertical pivot with a zeroed local pose, so it takes the
    /// pivot's rotation. Then it is moved to the location's world position.
    /// </summary>
    private void PostProcessOnFire(Transform location, GameObject muzzleFlashInstance)
    {
        if (location != null && muzzleFlashInstance != null)
        {
            muzzleFlashInstance.SetActive(true);
            muzzleFlashInstance.particleSystem.Play(true);
            Transform component = muzzleFlashInstance.GetComponent<Transform>();
            component.parent = this.VerticalTransform;
            component.localPosition = Vector3.zero;
            component.localRotation = Quaternion.identity;
            if (location != null)
            {
                component.position = location.position;
            }
        }
    }
    /// <summary>
    /// The wait is skipped when the timeout is zero or negative, so the handler runs on the first
    /// step.
    /// </summary>
    protected IEnumerator DelayedInvoke(float timeout, Action completeHandler)
    {
        if (timeout > 0f)
        {
            yield return new WaitForSeconds(timeout);
        }
        completeHandler();
    }
    /// <summary>
    /// Walks up the parents from the vertical pivot to the first rigidbody. It applies an impulse
    /// of RecoilForce along the barrel's forward at the origin's position. Nothing happens when no
    /// rigidbody is found.
    /// </summary>
    internal virtual void ApplyRecoil()
    {
        UnityEngine.Rigidbody rigidbody = null;
        for (Transform transform = this.VerticalTransform; rigidbody == null && transform != null; transform = transform.parent)
        {
            rigidbody = transform.rigidbody;
        }
        if (rigidbody != null)
        {
            rigidbody.AddForceAtPosition(this.VerticalTransform.forward * this.weaponStats.RecoilForce, this.origin.position, ForceMode.Impulse);
            return;
        }
    }
    internal virtual void ApplyImpactForce(UnityEngine.Rigidbody rigidBody, Vector3 forward, Vector3 impactPosition)
    {
        ApplyImpactForceToRigidBodyCommand applyImpactForceToRigidBodyCommand = new ApplyImpactForceToRigidBodyCommand(rigidBody, forward, this.weaponStats.ProjectileImpactForce, impactPosition);
        applyImpactForceToRigidBodyCommand.Execute();
    }
    /// <summary>
    /// The duration is clamped to 0–10.1 and the magnitude to 0–15 before the shake starts.
    /// </summary>
    internal virtual void ShakeCamera()
    {
        if (this.cameraShake != null)
        {
            float in_duration = Mathf.Clamp(this.weaponEffects.CameraShakeDuration, 0f, 10.1f);
            float in_shakeMag = Mathf.Clamp(this.weaponEffects.CameraShakeMag, 0f, 15f);
            this.cameraShake.StartShake(in_duration, in_shakeMag);
        }
    }
    /// <summary>
    /// Aim runs before velocity, so the velocity reflects the pose after this frame's rotation.
    /// </summary>
    internal virtual void Tick()
    {
        this.UpdateAim();
        this.CalculateGunVelocity();
    }
    internal virtual void EndShot()
    {
        this.TickShotCooldown(false);
    }
    /// <summary>
    /// The time is stamped before the listeners run, so any GetLastFireTime they call returns this
    /// frame's Time.time.
    /// </summary>
    protected void RaiseHit(int index)
    {
        this.lastTimeReceivedFire = Time.time;
        this.OnFire.Invoke(index);
    }
    /// <summary>
    /// When the muzzle location is absent, the method logs an exception and falls back to the
    /// origin's position. If the origin is also absent, it returns Vector3.zero.
    /// </summary>
    internal Vector3 GetMuzzlePosition()
    {
        if (this.weaponEffects != null && this.weaponEffects.MuzzleFlashLocation != null)
        {
            return this.weaponEffects.MuzzleFlashLocation.position;
        }
        UnityEngine.Debug.LogException(new Exception(StringResolver.ResolveString(85288719)));
        if (this != null && this.origin != null)
        {
            return this.origin.position;
        }
        return Vector3.zero;
    }
    internal Vector3 GetSecondMuzzlePosition()
    {
        if (this.weaponEffects != null && this.weaponEffects.SecondMuzzleFlashLocation != null)
        {
            return this.weaponEffects.SecondMuzzleFlashLocation.position;
        }
        UnityEngine.Debug.LogException(new Exception(StringResolver.ResolveString(85288736)));
        if (this != null && this.origin != null)
        {
            return this.origin.position;
        }
        return Vector3.zero;
    }
    /// <summary>
    /// Any exception while reading the muzzle's forward vector is logged, and the origin's forward
    /// vector, or zero, is returned in its place.
    /// </summary>
    internal Vector3 GetMuzzleDirection()
    {
        try
        {
            return this.weaponEffects.MuzzleFlashLocation.forward;
        }
        catch (Exception)
        {
            UnityEngine.Debug.LogException(new Exception(StringResolver.ResolveString(85288719)));
        }
        if (this != null && this.origin != null)
        {
            return this.origin.forward;
        }
        return Vector3.zero;
    }
    internal virtual int GetDamage()
    {
        return this.weaponStats.DamageInflicted;
    }
    internal virtual float GetRange()
    {
        return this.weaponStats.ProjectileRange;
    }
    /// <summary>
    /// Sorts in place, ascending by tickDuration.
    /// </summary>
    internal void SortByDistance(ref List<FireRequest> damageList)
    {
        damageList.Sort((FireRequest c, FireRequest b) => c.tickDuration.CompareTo(b.tickDuration));
    }
    /// <summary>
    /// True when the rigidbody parent of the origin carries a Simulation.AIMind component.
    /// </summary>
    private bool IsTrackingBot()
    {
        GameObject gameObject = GameObjectUtility.FindRigidbodyParent(this.origin);
        return gameObject.GetComponent<Simulation.AIMind>() != null;
    }
    /// <summary>
    /// Player, TeamBase and FusionTower each run their own prebuilt command. Any other target type,
    /// FusionShield included, applies nothing here.
    /// </summary>
    protected virtual void ApplyHitToTarget(TargetType targetType, TimedEffectSource info)
    {
        if (targetType == TargetType.Player)
        {
            this.playerHandler.Inject(info).Execute();
        }
        else if (targetType == TargetType.TeamBase)
        {
            this.playerHandler_Success.Inject(info).Execute();
        }
        else if (targetType == TargetType.FusionTower)
        {
            this.playerImpactHandler_Fusion.Inject(info).Execute();
        }
    }
    /// <summary>
    /// canApplyShield selects the _E variant for Player, TeamBase, FusionShield and FusionTower.
    /// Every other type gets the same impactPrefab in both branches.
    /// </summary>
    protected virtual GameObject GetImpactPrefab(TargetType type, bool canApplyShield)
    {
        if (canApplyShield)
        {
            switch (type)
            {
                case TargetType.Player:
                case TargetType.TeamBase:
                case TargetType.FusionShield:
                case TargetType.FusionTower:
                    return this.impactEffects.successfulImpactPrefab_E;
            }
            return this.impactEffects.impactPrefab;
        }
        switch (type)
        {
            case TargetType.Player:
            case TargetType.TeamBase:
            case TargetType.FusionShield:
            case TargetType.FusionTower:
                return this.impactEffects.successfulImpactPrefab;
        }
        return this.impactEffects.impactPrefab;
    }
    /// <summary>
    /// Player and any unlisted type return null. TeamBase and FusionTower share the protonium
    /// prefab, and FusionShield has its own; canApplyShield selects the _E versions.
    /// </summary>
    protected virtual GameObject GetHitPrefab(TargetType type, bool canApplyShield)
    {
        if (canApplyShield)
        {
            switch (type)
            {
                case TargetType.TeamBase:
                case TargetType.FusionTower:
                    return this.impactEffects.protoniumHitPrefab_E;
                case TargetType.FusionShield:
                    return this.impactEffects.fusionShieldHitPrefab_E;
                default:
                    return null;
            }
        }
        switch (type)
        {
            case TargetType.TeamBase:
            case TargetType.FusionTower:
                return this.impactEffects.protoniumHitPrefab;
            case TargetType.FusionShield:
                return this.impactEffects.fusionShieldHitPrefab;
        }
        return null;
    }
    private static void EmptyProcessOnFire(int weaponIndex)
    {
    }

    /// <summary>
    /// One value sits behind FireQueued, _fireQueued and firePending, so a write through any of
    /// them is seen through all three.
    /// </summary>
    private bool fireQueued;
    /// <summary>
    /// Read through _skipSelfHitEffect and suppressSelfImpact.
    /// </summary>
    private bool suppressSelfImpactEffect;

    // The kinds of weapons name the members above in their own ways; these names stand for them.
    internal ControllerBase Controller { get { return this.controller; } }
    internal ControllerBase _fireController { get { return this.controller; } }
    internal ControllerBase fireGate { get { return this.controller; } }
    /// <summary>
    /// This is the only controller alias with a setter, so assigning it changes which controller
    /// OnEquip and OnUnequip register with.
    /// </summary>
    internal ControllerBase weaponInputFireTiming { get { return this.controller; } set { this.controller = value; } }
    internal bool FireQueued { get { return this.fireQueued; } set { this.fireQueued = value; } }
    internal bool _fireQueued { get { return this.fireQueued; } set { this.fireQueued = value; } }
    internal bool firePending { get { return this.fireQueued; } set { this.fireQueued = value; } }
    internal Transform Origin { get { return this.origin; } }
    internal Transform _weaponPlayer { get { return this.origin; } }
    internal Transform weaponTransform { get { return this.origin; } }
    internal WeaponInfo Stats { get { return this.weaponStats; } }
    internal WeaponInfo _hitInfo { get { return this.weaponStats; } }
    internal WeaponAccuracy Accuracy { get { return this.weaponAccuracy; } }
    protected bool LockedOnBot { get { return this.isLockedOnBot; } set { this.isLockedOnBot = value; } }
    protected bool TrackingEnabled { get { return this.isTrackingEnabled; } }
    protected bool _isLocal { get { return this.isTrackingEnabled; } }
    protected bool isLocalPlayer { get { return this.isTrackingEnabled; } }
    protected bool TrackingBot { get { return this.isTrackingBot; } }
    protected bool _isBot { get { return this.isTrackingBot; } }
    protected bool isAi { get { return this.isTrackingBot; } }
    protected bool TrackingPlayer { get { return this.isTrackingPlayer; } }
    protected bool _isEnemy { get { return this.isTrackingPlayer; } }
    protected bool isEnemy { get { return this.isTrackingPlayer; } }
    protected int PlayerId { get { return this.playerId; } }
    protected int _abilityIndex { get { return this.playerId; } }
    protected int ownerId { get { return this.playerId; } }
    protected GameObjectPool ObjectPool { get { return this.objectPool; } }
    protected GameObjectPool _pool { get { return this.objectPool; } }
    protected GameObjectPool pool { get { return this.objectPool; } }
    protected WeaponEffects Effects { get { return this.weaponEffects; } }
    protected WeaponEffects _effects { get { return this.weaponEffects; } }
    protected WeaponEffects effects { get { return this.weaponEffects; } }
    /// <summary>
    /// These three setters are the only way this class assigns impactEffects, which GetImpactPrefab
    /// and GetHitPrefab read.
    /// </summary>
    protected WeaponHitEffects ImpactEffects { get { return this.impactEffects; } set { this.impactEffects = value; } }
    protected WeaponHitEffects _hitEffects { get { return this.impactEffects; } set { this.impactEffects = value; } }
    protected WeaponHitEffects hitEffects { get { return this.impactEffects; } set { this.impactEffects = value; } }
    protected WeaponRaycast Raycast { get { return this.weaponRaycast; } }
    protected WeaponRaycast aimState { get { return this.weaponRaycast; } }
    protected MountMode WeaponMountMode { get { return this.weaponMountMode; } }
    protected bool _skipSelfHitEffect { get { return this.suppressSelfImpactEffect; } }
    protected bool suppressSelfImpact { get { return this.suppressSelfImpactEffect; } }

    /// <summary>
    /// All three of these methods return the same voxel offset that PlayerResetInternal captured.
    /// </summary>
    protected Byte3 GetWeaponCell()
    {
        return this.GetByte3Offset();
    }

    protected Byte3 GetPlayerId()
    {
        return this.GetByte3Offset();
    }

    protected Byte3 GetWeaponId()
    {
        return this.GetByte3Offset();
    }
}
