/// <summary>
/// Sends a one-time network request the first time each player is detected by a radar and the first
/// time each is spotted, using two id sets to drop repeats until RemovePlayer clears them.
/// Alongside it, PlayerNameLabelPresenter fills in name labels and RemoteMachineSpawner builds
/// remote machines. SpawnRemoteMachine runs a fixed order: build remote inputs and replace wheel
/// components, register the targets, ground the pose by raycast, then place the machine and attach
/// a ticker. Placement must follow registration, because RegisterTicker reads data.lockedIndex,
/// which only RegisterTarget assigns.
/// </summary>
internal sealed class RadarSpottingHandler : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction
{
    /// <summary>
    /// Player ids already reported by radar; HashSet.Add returning false is what suppresses a
    /// repeat request.
    /// </summary>
    private System.Collections.Generic.HashSet<int> radarDetectedPlayers;

    /// <summary>
    /// Player ids already reported as spotted, kept apart from radar detections so each kind of
    /// request is sent once per player.
    /// </summary>
    private System.Collections.Generic.HashSet<int> spottedPlayers;

    private INetworkEventHandler network;

    private JammerVisibilityController playerRegistry;

    private EnemyRadarNotifier enemyRadarRegistry;

    private TargetAssignments playerOwnership;

    private TargetIndexTable targetResolver;

    private LifeEventSource frameworkEvents;

    [Svelto.IoC.Inject]
    internal INetworkEventHandler Network { private get { return this.network; } set { this.network = value; } }

    [Svelto.IoC.Inject]
    internal JammerVisibilityController PlayerRegistry { private get { return this.playerRegistry; } set { this.playerRegistry = value; } }

    [Svelto.IoC.Inject]
    internal EnemyRadarNotifier EnemyRadarRegistry { private get { return this.enemyRadarRegistry; } set { this.enemyRadarRegistry = value; } }

    [Svelto.IoC.Inject]
    internal TargetAssignments PlayerOwnership { private get { return this.playerOwnership; } set { this.playerOwnership = value; } }

    [Svelto.IoC.Inject]
    internal TargetIndexTable TargetResolver { private get { return this.targetResolver; } set { this.targetResolver = value; } }

    [Svelto.IoC.Inject]
    internal LifeEventSource FrameworkEvents { private get { return this.frameworkEvents; } set { this.frameworkEvents = value; } }

    /// <summary>
    /// Removal works with fresh delegate instances because C# delegates compare equal when they
    /// wrap the same method on the same object.
    /// </summary>
    public void OnFrameworkDestroyed()
    {
        this.EnemyRadarRegistry.RemoveContactGainedListener(new System.Action<int, CubeEnemyRadar>(this.OnRadarDetection));
        this.FrameworkEvents.RemoveOnEnemySpotted(new System.Action<int>(this.OnEnemySpotted));
    }

    /// <summary>
    /// The sets are created before the listeners are added, so a callback can never arrive while
    /// they are still null.
    /// </summary>
    public void OnDependenciesInjected()
    {
        this.radarDetectedPlayers = new System.Collections.Generic.HashSet<int>();
        this.spottedPlayers = new System.Collections.Generic.HashSet<int>();
        this.EnemyRadarRegistry.AddContactGainedListener(new System.Action<int, CubeEnemyRadar>(this.OnRadarDetection));
        this.FrameworkEvents.AddOnEnemySpotted(new System.Action<int>(this.OnEnemySpotted));
    }

    /// <summary>
    /// Forgetting the id in both sets lets a later detection or spotting of the same player send
    /// its request again.
    /// </summary>
    public void RemovePlayer(int playerId)
    {
        this.radarDetectedPlayers.Remove(playerId);
        this.spottedPlayers.Remove(playerId);
    }

    /// <summary>
    /// A request goes out only if the player's target index is not hidden and the radar's owner
    /// passes IsPlayerSlot.
    /// </summary>
    private void OnRadarDetection(int playerId, CubeEnemyRadar radar)
    {
        // GetExtra reads the index stored with SetExtra for this player; RegisterRemoteMachine
        // stores the primary machine's index that way.
        int targetIndex = this.TargetResolver.GetExtra(TargetType.Player, playerId);
        if (!this.PlayerRegistry.IsTargetHidden(targetIndex) && this.PlayerOwnership.IsPlayerSlot(radar.ownerPlayerId))
        {
            this.TryRequestFirstRadarDetection(playerId);
        }
    }

    private void OnEnemySpotted(int playerId)
    {
        // Spotting events for a player in the same slot are ignored, so only other slots trigger a
        // request.
        if (!this.PlayerOwnership.IsSameSlotAsPlayer(TargetType.Player, playerId))
        {
            this.TryRequestFirstSpotting(playerId);
        }
    }

    private void TryRequestFirstSpotting(int playerId)
    {
        // Add returns true only on first insertion, so the request is sent once per id until
        // RemovePlayer runs.
        if (this.spottedPlayers.Add(playerId))
        {
            this.RequestFirstSpotting(playerId);
        }
    }

    private void TryRequestFirstRadarDetection(int playerId)
    {
        if (this.radarDetectedPlayers.Add(playerId))
        {
            this.RequestFirstRadarDetection(playerId);
        }
    }

    private void RequestFirstSpotting(int playerId)
    {
        IntPayload request = new IntPayload(playerId);
        this.Network.Handle(NetworkEvents.NetworkEvent.RequestFirstSpotting, request);
    }

    /// <summary>
    /// Same payload shape as RequestFirstSpotting; only the network event differs.
    /// </summary>
    private void RequestFirstRadarDetection(int playerId)
    {
        IntPayload request = new IntPayload(playerId);
        this.Network.Handle(NetworkEvents.NetworkEvent.RequestFirstRadarDetection, request);
    }
}

internal sealed class EmptyPlaceholder2
{
}

internal sealed class PlayerNameLabelPresenter : IDamageLabelAnimator
{
    private TargetObjectProvider playerTargets;

    private TargetAssignments playerOwnership;

    private TargetIndexTable playerStateRegistry;

    private ActionBridge nameRegistry;

    private ProfanityFilter labelFormatter;

    [Svelto.IoC.Inject]
    internal TargetObjectProvider PlayerTargets { private get { return this.playerTargets; } set { this.playerTargets = value; } }

    [Svelto.IoC.Inject]
    internal TargetAssignments PlayerOwnership { private get { return this.playerOwnership; } set { this.playerOwnership = value; } }

    [Svelto.IoC.Inject]
    internal TargetIndexTable PlayerStateRegistry { private get { return this.playerStateRegistry; } set { this.playerStateRegistry = value; } }

    [Svelto.IoC.Inject]
    internal ActionBridge NameRegistry { private get { return this.nameRegistry; } set { this.nameRegistry = value; } }

    [Svelto.IoC.Inject]
    internal ProfanityFilter LabelFormatter { private get { return this.labelFormatter; } set { this.labelFormatter = value; } }

    /// <summary>
    /// Coroutine that sets the label only when the target belongs to a player; for any other object
    /// the label is left untouched.
    /// </summary>
    public System.Collections.IEnumerator AnimateLabel(UnityEngine.GameObject target, UILabel label)
    {
        // Waits one frame before any lookup.
        yield return null;

        if (this.PlayerTargets.IsPartOfTarget(TargetType.Player, target))
        {
            // Polls once per frame until the filter is ready, so Censor is never called before
            // initialisation.
            while (!this.LabelFormatter.IsInitialized())
            {
                yield return null;
            }

            // Chain of lookups: game object to machine id, machine id to player id, player id to
            // registered name, then to display form.
            int machineId = this.PlayerTargets.FindTargetId(TargetType.Player, target);
            int playerId = this.PlayerStateRegistry.Get(TargetType.Player, machineId);
            string playerName = this.NameRegistry.GetName(playerId);
            string formattedName = GameTime.GetPlayerDisplayName(playerName);
            // Names that fail IsPlayerSlot are passed through Censor; names that pass it are shown
            // unchanged.
            if (!this.PlayerOwnership.IsPlayerSlot(playerId))
            {
                formattedName = this.LabelFormatter.Censor(formattedName);
            }

            label.text = formattedName;
        }
    }
}

internal struct PlayerNameInfo
{
    public readonly string name;

    /// <summary>
    /// The array is stored by reference, so later changes to the caller's array show through here.
    /// </summary>
    public readonly string[] tags;

    public PlayerNameInfo(string name, string[] tags)
    {
        this.name = name;
        this.tags = tags;
    }
}

internal class RemoteMachineSpawner
{
    private TargetIndexTable machineStateRegistry;

    private TargetTransformRegistry machineIdRegistry;

    private HealthService objectLifecycle;

    private ActionBridge nameRegistry;

    private ITargetRegistry playerRegistry;

    private CameraProbe targetRegistry;

    private BodyLookup physicsRegistry;

    private TargetRegistry machineOwnership;

    private AmmoService machineInfoRegistry;

    private TargetAssignments playerOwnership;

    private WeaponRaycastContainer weaponRaycastRegistry;

    private TargetObjectProvider weaponRegistry;

    private MachineUpdaterRegistry machineUpdateRegistry;

    private Svelto.Factories.IMonoBehaviourFactory gameObjectBuilder;

    private ReplayBuffers machineTickerRegistry;

    private IServerTimeClient serverTimeSource;

    private MachineSpawner machineFactory;

    private ICommandFactory machineCommandSource;

    private MachineDestructionEffects machineEventBus;

    private ModelRepository machineCatalog;

    private EventBus replicationSender;

    private LobbyStartTimer machineInput;

    private MachineStore machineSetupProvider;

    private RemoteInputDispatcher machineInputWrapperRegistry;

    private KeyedFlagRegistry machineStatusRegistry;

    private EventBusService machineSnapshotRegistry;

    private ButtonService buildEvents;

    [Svelto.IoC.Inject]
    public TargetIndexTable MachineStateRegistry { private get { return this.machineStateRegistry; } set { this.machineStateRegistry = value; } }

    [Svelto.IoC.Inject]
    public TargetTransformRegistry MachineIdRegistry { private get { return this.machineIdRegistry; } set { this.machineIdRegistry = value; } }

    [Svelto.IoC.Inject]
    public HealthService ObjectLifecycle { private get { return this.objectLifecycle; } set { this.objectLifecycle = value; } }

    [Svelto.IoC.Inject]
    public ActionBridge NameRegistry { private get { return this.nameRegistry; } set { this.nameRegistry = value; } }

    [Svelto.IoC.Inject]
    public ITargetRegistry PlayerRegistry { private get { return this.playerRegistry; } set { this.playerRegistry = value; } }

    [Svelto.IoC.Inject]
    public CameraProbe TargetRegistry { protected get { return this.targetRegistry; } set { this.targetRegistry = value; } }

    [Svelto.IoC.Inject]
    public BodyLookup PhysicsRegistry { private get { return this.physicsRegistry; } set { this.physicsRegistry = value; } }

    [Svelto.IoC.Inject]
    public TargetRegistry MachineOwnership { protected get { return this.machineOwnership; } set { this.machineOwnership = value; } }

    [Svelto.IoC.Inject]
    public AmmoService MachineInfoRegistry { private get { return this.machineInfoRegistry; } set { this.machineInfoRegistry = value; } }

    [Svelto.IoC.Inject]
    public TargetAssignments PlayerOwnership { private get { return this.playerOwnership; } set { this.playerOwnership = value; } }

    [Svelto.IoC.Inject]
    public WeaponRaycastContainer WeaponRaycastRegistry { private get { return this.weaponRaycastRegistry; } set { this.weaponRaycastRegistry = value; } }

    [Svelto.IoC.Inject]
    public TargetObjectProvider WeaponRegistry { protected get { return this.weaponRegistry; } set { this.weaponRegistry = value; } }

    [Svelto.IoC.Inject]
    public MachineUpdaterRegistry MachineUpdateRegistry { protected get { return this.machineUpdateRegistry; } set { this.machineUpdateRegistry = value; } }

    [Svelto.IoC.Inject]
    public Svelto.Factories.IMonoBehaviourFactory GameObjectBuilder { protected get { return this.gameObjectBuilder; } set { this.gameObjectBuilder = value; } }

    [Svelto.IoC.Inject]
    public ReplayBuffers MachineTickerRegistry { protected get { return this.machineTickerRegistry; } set { this.machineTickerRegistry = value; } }

    [Svelto.IoC.Inject]
    public IServerTimeClient ServerTimeSource { protected get { return this.serverTimeSource; } set { this.serverTimeSource = value; } }

    [Svelto.IoC.Inject]
    public MachineSpawner MachineFactory { protected get { return this.machineFactory; } set { this.machineFactory = value; } }

    [Svelto.IoC.Inject]
    public ICommandFactory MachineCommandSource { protected get { return this.machineCommandSource; } set { this.machineCommandSource = value; } }

    [Svelto.IoC.Inject]
    public MachineDestructionEffects MachineEventBus { protected get { return this.machineEventBus; } set { this.machineEventBus = value; } }

    [Svelto.IoC.Inject]
    public ModelRepository MachineCatalog { protected get { return this.machineCatalog; } set { this.machineCatalog = value; } }

    [Svelto.IoC.Inject]
    public EventBus ReplicationSender { protected get { return this.replicationSender; } set { this.replicationSender = value; } }

    [Svelto.IoC.Inject]
    public LobbyStartTimer MachineInput { private get { return this.machineInput; } set { this.machineInput = value; } }

    [Svelto.IoC.Inject]
    public MachineStore MachineSetupProvider { private get { return this.machineSetupProvider; } set { this.machineSetupProvider = value; } }

    [Svelto.IoC.Inject]
    public RemoteInputDispatcher MachineInputWrapperRegistry { private get { return this.machineInputWrapperRegistry; } set { this.machineInputWrapperRegistry = value; } }

    [Svelto.IoC.Inject]
    public KeyedFlagRegistry MachineStatusRegistry { private get { return this.machineStatusRegistry; } set { this.machineStatusRegistry = value; } }

    [Svelto.IoC.Inject]
    public EventBusService MachineSnapshotRegistry { get { return this.machineSnapshotRegistry; } set { this.machineSnapshotRegistry = value; } }

    [Svelto.IoC.Inject]
    public ButtonService BuildEvents { private get { return this.buildEvents; } set { this.buildEvents = value; } }

    /// <summary>
    /// The position and rotation arguments are adjusted by AlignToGround before PlaceMachine uses
    /// them; only the primary setup is grounded, placed and ticked, while the secondary is only
    /// registered.
    /// </summary>
    protected virtual void SpawnRemoteMachine(int playerId, int teamId, System.Collections.Generic.Dictionary<uint, int> machineData, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, string playerName, int health)
    {
        Utility.Console.Log(StringResolver.ResolveString(85280733) + playerId);
        WeaponTargetingData primary = this.MachineSetupProvider.GetByName(playerName);
        WeaponTargetingData secondary = this.MachineSetupProvider.FindSecondaryByName(playerName);
        this.SetupMachine(playerId, primary, machineData);
        this.RegisterRemoteMachine(playerId, teamId, primary, secondary, playerName, health);
        // Machines not on the local team get the highlight applied through
        // ApplyHighlight(!isLocalTeam).
        bool isLocalTeam = teamId == GameTime.GetLocalTeam();
        primary.weaponObject.SetActive(true);
        // The object is activated before the raycast and placement steps that follow.
        this.AlignToGround(primary.hitHistory, ref position, ref rotation);
        MaterialTinting.ApplyHighlight(!isLocalTeam, primary.weaponObject);
        // Must come after RegisterRemoteMachine, since RegisterTicker keys its data by
        // primary.lockedIndex.
        this.PlaceMachine(playerId, primary, position, rotation);
        CubeViewInfo viewInfo = new CubeViewInfo(playerId, playerName, teamId, isLocalTeam, primary);
        this.ReplicationSender.RaiseStatusChanged(viewInfo);
        this.MachineSnapshotRegistry.NotifyPlayerId(playerName, playerId);
        Utility.Console.Log(StringResolver.ResolveString(85244725));
    }

    /// <summary>
    /// Tilts the rotation to the ground normal and moves the position so the machine rests just
    /// above the ground; with no hit within 16 units, only the pivot offset is applied.
    /// </summary>
    private void AlignToGround(MachineSetupData setup, ref UnityEngine.Vector3 position, ref UnityEngine.Quaternion rotation)
    {
        UnityEngine.Quaternion alignedRotation = rotation;
        UnityEngine.Vector3 alignedPosition = position;
        UnityEngine.Vector3 pivotOffset;
        UnityEngine.Quaternion groundRotation;
        // The ray starts setup.fba above the spawn point, so ground slightly above the point can
        // still be hit.
        UnityEngine.Vector3 rayOrigin = alignedPosition + (UnityEngine.Vector3.up * setup.fba);
        // The pivot offset follows the spawn rotation and is subtracted at the end, so the body is
        // placed relative to its pivot.
        pivotOffset = alignedRotation * setup.faw;
        bool hitGround;
        float groundDistance, heightError;
        UnityEngine.Vector3 upAxis, eulerForPitch, eulerForRoll;
        UnityEngine.RaycastHit hit;
        hitGround = UnityEngine.Physics.Raycast(rayOrigin, UnityEngine.Vector3.down, out hit, 16f, Layers.CollisionMask03);
        if (hitGround)
        {
            // Rotates world up onto the surface normal and applies it to both rotation and pivot
            // offset, keeping them consistent on slopes.
            groundRotation = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, hit.normal);
            alignedRotation = groundRotation * alignedRotation;
            pivotOffset = groundRotation * pivotOffset;
            // Subtracting the raised start gives the distance from the original position down to
            // the ground. Example: fba 2 and hit distance 5 give 3.
            groundDistance = hit.distance - setup.fba;
            // Continuing the example, with fbf 1 the error is 3 − 1 = 2.
            heightError = groundDistance - setup.fbf;
            eulerForPitch = alignedRotation.eulerAngles;
            float pitch = eulerForPitch.x;
            float yaw = 0f;
            eulerForRoll = alignedRotation.eulerAngles;
            // The up axis is rebuilt from pitch and roll alone, with yaw set to zero, so heading
            // does not change the direction of the height correction.
            upAxis = UnityEngine.Quaternion.Euler(pitch, yaw, eulerForRoll.z) * UnityEngine.Vector3.up;
            // Moves by heightError − 0.2 along that axis. On flat ground in the example, y drops
            // by 1.8, leaving the point 1.2 above ground, which is fbf + 0.2.
            alignedPosition -= upAxis * (heightError - 0.2f);
        }

        // Applied whether or not the ray hit.
        position = alignedPosition - pivotOffset;
        rotation = alignedRotation;
    }

    /// <summary>
    /// bodyParts[0] is treated as the root and must exist; both the rigidbody pose and the
    /// transform are written so the transform is correct before the next physics step.
    /// </summary>
    private void PlaceMachine(int playerId, WeaponTargetingData data, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation)
    {
        data.bodyParts[0].rigidbody.position = position;
        data.bodyParts[0].rigidbody.rotation = rotation;
        data.bodyParts[0].rigidbody.transform.localPosition = position;
        data.bodyParts[0].rigidbody.transform.localRotation = rotation;
        // Relies on data.lockedIndex, which RegisterTarget has already set.
        this.RegisterTicker(playerId, data);
    }

    /// <summary>
    /// Order matters: inputs are built on the body parts before their wheel components are
    /// replaced.
    /// </summary>
    private void SetupMachine(int playerId, WeaponTargetingData data, System.Collections.Generic.Dictionary<uint, int> machineData)
    {
        data.remoteInputs = this.BuildRemoteInputs(playerId, data.bodyParts);
        this.ReplaceWheelGraphics(playerId, data);
        this.ApplyMachineData(playerId, data, machineData);
    }

    /// <summary>
    /// Each CubeWheel under the root is swapped for an IndependentWheelGraphics that is initialised
    /// from the wheel, its WheelGraphics and its WheelCollider before those three are destroyed.
    /// </summary>
    private void ReplaceWheelGraphics(int playerId, WeaponTargetingData data)
    {
        WheelGraphics wheelGraphics;
        UnityEngine.WheelCollider wheelCollider;
        // GetComponentsInChildren returns an array snapshot, so destroying components inside the
        // loop does not disturb iteration.
        CubeWheel[] wheels = data.bodyParts[0].rigidbody.GetComponentsInChildren<CubeWheel>();
        foreach (CubeWheel wheel in wheels)
        {
            wheelGraphics = wheel.gameObject.GetComponent<WheelGraphics>();
            wheelCollider = wheel.gameObject.GetComponentInChildren<UnityEngine.WheelCollider>();
            // The new component is initialised while the originals still exist; Object.Destroy
            // takes effect later in the frame anyway.
            IndependentWheelGraphics independentGraphics = wheel.gameObject.AddComponent<IndependentWheelGraphics>();
            independentGraphics.InitialiseFromWheelGraphics(wheel, wheelGraphics, wheelCollider, data.aimPivot);
            UnityEngine.Object.Destroy(wheel);
            UnityEngine.Object.Destroy(wheelGraphics);
            UnityEngine.Object.Destroy(wheelCollider);
        }
    }

    private void ApplyMachineData(int playerId, WeaponTargetingData data, System.Collections.Generic.Dictionary<uint, int> machineData)
    {
    }

    protected void EnablePhysicsOnColliders(System.Collections.Generic.List<BodyPart> parts)
    {
        foreach (BodyPart part in parts)
        {
            part.rigidbody.gameObject.AddComponent<EnablePhysicsOnCollision>();
        }
    }

    /// <summary>
    /// Builds one remote input wrapper per body part through the factory, registers each under
    /// playerId, and returns them in the same order as parts.
    /// </summary>
    protected System.Collections.Generic.List<MachineInputWrapperRemoteClient> BuildRemoteInputs(int playerId, System.Collections.Generic.List<BodyPart> parts)
    {
        System.Collections.Generic.List<MachineInputWrapperRemoteClient> wrappers = new System.Collections.Generic.List<MachineInputWrapperRemoteClient>();
        foreach (BodyPart part in parts)
        {
            // The per-iteration copy makes the lambda capture this part rather than the loop
            // variable.
            BodyPart input = part;
            MachineInputWrapperRemoteClient wrapper = this.GameObjectBuilder.Build<MachineInputWrapperRemoteClient>(() => input.rigidbody.gameObject.AddComponent<MachineInputWrapperRemoteClient>());
            wrappers.Add(wrapper);
            this.MachineInputWrapperRegistry.RegisterClient(playerId, wrapper);
        }

        return wrappers;
    }

    /// <summary>
    /// The cube list is stored under the locked index first, then read back with GetCubeList so the
    /// predictor works on the stored copy.
    /// </summary>
    protected void RegisterTicker(int playerId, WeaponTargetingData data)
    {
        this.MachineTickerRegistry.Store(playerId, data.lockedIndex, data.bodyParts);
        RemoteMachineTicker ticker = data.bodyParts[0].rigidbody.gameObject.AddComponent<RemoteMachineTicker>();
        // The updater instance is shared: the ticker on the root object holds it, and the update
        // registry also holds it by playerId.
        IMachineUpdater updater = new ClientPredictor(playerId, this.MachineTickerRegistry.GetCubeList(data.lockedIndex), data.bodyParts, data.raycaster, this.ServerTimeSource, this.MachineCommandSource, data.candidateTargets);
        ticker.updater = updater;
        this.MachineUpdateRegistry.SetUpdater(playerId, updater);
    }

    /// <summary>
    /// Gives the primary machine the left-child index of playerId and an optional secondary the
    /// right-child index, then registers name, health, team and the player, and raises the built
    /// event last so listeners see a fully registered player.
    /// </summary>
    protected void RegisterRemoteMachine(int playerId, int teamId, WeaponTargetingData primary, WeaponTargetingData secondary, string playerName, int health)
    {
        primary.weaponObject.name = primary.weaponObject.name + StringResolver.ResolveString(85272713) + playerId.ToString();
        // Primary and secondary get distinct indices derived from the same playerId, so one player
        // can own two targets.
        int targetIndex = TargetIndexTable.LeftChildOf(playerId);
        this.RegisterTarget(playerId, targetIndex, primary);
        // Records only the primary index as the player's extra, which OnRadarDetection reads back
        // through GetExtra.
        this.MachineStateRegistry.SetExtra(TargetType.Player, playerId, targetIndex);
        // A null secondary is allowed; then only the primary target exists.
        if (secondary != null)
        {
            targetIndex = TargetIndexTable.RightChildOf(playerId);
            this.RegisterTarget(playerId, targetIndex, secondary);
        }

        // The health passed in seeds the lifecycle counter via AddCount.
        this.MachineStatusRegistry.Register(playerId, playerName);
        this.NameRegistry.SetName(playerId, playerName);
        this.ObjectLifecycle.AddCount(playerId, health);
        this.PlayerOwnership.AddTarget(TargetType.Player, playerId, teamId);
        this.PlayerRegistry.Register(TargetType.Player, playerId);
        this.BuildEvents.RaiseEntityViewBuilt(playerId, playerId);
    }

    /// <summary>
    /// Sets data.lockedIndex first, then registers the same target index in each target-keyed
    /// registry, so every lookup by that index resolves to this machine's parts.
    /// </summary>
    private void RegisterTarget(int playerId, int targetIndex, WeaponTargetingData data)
    {
        data.lockedIndex = targetIndex;
        this.MachineStateRegistry.Register(TargetType.Player, playerId, targetIndex);
        this.MachineOwnership.Register(TargetType.Player, targetIndex, data.aimController);
        this.WeaponRegistry.AddTarget(TargetType.Player, targetIndex, data.weaponObject);
        this.PhysicsRegistry.AddBody(TargetType.Player, targetIndex, data.bodyParts[0].rigidbody);
        this.MachineInfoRegistry.RegisterWeapons(targetIndex, data.remoteStates);
        this.TargetRegistry.AddGrid(TargetType.Player, targetIndex, data.targetSelector);
        this.MachineIdRegistry.Register(TargetType.Player, targetIndex, data.aimPivot);
        this.WeaponRaycastRegistry.RegisterWeaponRaycast(targetIndex, data.raycaster);
    }
}
