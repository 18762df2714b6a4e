/*
 * Prepares the local player's machine. FillMachineData stores bounds, ranges and the root
 * transform in the setup data. FillPhysicsData copies the rigidbody's inertia and centre of mass
 * and derives offsets from the counts that FillMachineData produced, so the order of the two calls
 * matters. SetupPlayerMachine calls FillPhysicsData, attaches the player components, initialises
 * the movement and HUD subsystems with the shared ticker, and finally notifies the built
 * listeners.
 */
using System;
using System.Runtime.CompilerServices;
using Simulation;
using Svelto.DataStructures;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class MachineSetup
{
    /// <summary>
    /// Both delegates start as empty handlers, so invoking them works even when no listener is
    /// attached.
    /// </summary>
    Action<GameObject, MachineSetupData, bool> _onLocalPlayerSpawned;
    Action<int> _onProgressReported;

    public MachineSetup()
    {
        _onLocalPlayerSpawned = delegate {};
        _onProgressReported = delegate {};
    }

    /// <summary>
    /// Synchronized makes this add or remove lock on the instance, so concurrent subscriptions do
    /// not overwrite each other's handlers.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddBuiltListener(Action<GameObject, MachineSetupData, bool> onLocalPlayerSpawned)
    {
        _onLocalPlayerSpawned += onLocalPlayerSpawned;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveBuiltListener(Action<GameObject, MachineSetupData, bool> onLocalPlayerSpawned)
    {
        _onLocalPlayerSpawned -= onLocalPlayerSpawned;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddProgressListener(Action<int> onProgressReported)
    {
        _onProgressReported += onProgressReported;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveProgressListener(Action<int> onProgressReported)
    {
        _onProgressReported -= onProgressReported;
    }

    [Inject]
    public BoundsCalculator MachineBuilderService { private get; set; }
    [Inject]
    public TankPhysicsProbe MachineCatalog { private get; set; }
    [Inject]
    public IMonoBehaviourFactory MonoFactory { private get; set; }
    [Inject]
    public ITicker Ticker { private get; set; }
    [Inject]
    public GroundHeight GroundHeightSource { private get; set; }
    [Inject]
    public IGameObjectFactory GameObjectFactory { private get; set; }
    [Inject]
    public ButtonService2 CameraRigService { private get; set; }
    [Inject]
    public ComponentResolver ComponentResolver { private get; set; }

    /// <summary>
    /// Must run before SetupPlayerMachine. It stores the root transform whose object later receives
    /// the curable component, and the X and Y counts that FillPhysicsData reads. The counts are
    /// passed by ref, so CalculateRanges sees the values that machineData already holds.
    /// </summary>
    public void FillMachineData(MachineSetupData machineData, Transform rootTransform, CubeData chassisCube, FasterList<CubeData> cubeList, bool isValid)
    {
        machineData.isValid = isValid;
        machineData.rootTransform = rootTransform;
        MachineBuilderService.CalculateBounds(cubeList, TargetType.Player, out machineData.boundsCentre, out machineData.boundsExtentA, out machineData.boundsExtentB);
        MachineBuilderService.CalculateRanges(chassisCube, cubeList, TargetType.Player, out machineData.rangeX, out machineData.rangeY, out machineData.rangeZ, ref machineData.countX, ref machineData.countY, ref machineData.countZ);
    }

    /// <summary>
    /// Copies the rigidbody's current inertia and centre of mass. It then derives the two centre
    /// offsets from that centre of mass and the X and Y counts already in machineData.
    /// </summary>
    public void FillPhysicsData(Rigidbody rigidbody, MachineSetupData machineData)
    {
        machineData.inertiaTensorRotation = rigidbody.inertiaTensorRotation;
        machineData.inertiaTensor = rigidbody.inertiaTensor;
        machineData.rigidbodyCenterOfMass = rigidbody.centerOfMass;
        MachineBuilderService.CalculateOffsets(rigidbody.centerOfMass, machineData.countX, machineData.countY, TargetType.Player, out machineData.centreOffsetA, out machineData.centreOffsetB);
    }

    public void SetupPlayerMachine(FasterList<Transform> cubeTransforms, BodyPart bodyPart, MachineSetupData machineData, bool localPlayer)
    {
        // Components are added to the rigidbody's own object, while listeners receive the root
        // object above it.
        Rigidbody rigidbody = bodyPart.rigidbody;
        GameObject playerObject = rigidbody.gameObject;
        MachineInputWrapper machineInputWrapper;
        GameObject machine = GameObjectUtility.GetRootObject(playerObject.transform);

        FillPhysicsData(rigidbody, machineData);

        MachineCatalog.Bodies.Add(bodyPart);

        MonoFactory.Build<LocalPlayerRigidbody>(() =>
        {
            LocalPlayerRigidbody localPlayerRigidbody = playerObject.AddComponent<LocalPlayerRigidbody>();
            localPlayerRigidbody.rb = rigidbody;
            return localPlayerRigidbody;
        });
        rigidbody.gameObject.AddComponent<CollisionAudio>();
        // The input wrapper is built here because the sensor, track and ski setup below each take
        // it.
        machineInputWrapper = MonoFactory.Build<MachineInputWrapper>(() => playerObject.AddComponent<MachineInputWrapper>());

        // Each subsystem is fetched from the resolver, cast with as, and initialised with the
        // rigidbody or player object and the shared ticker.
        MachineSensorSetup machineSensorSetup = ComponentResolver.Resolve(typeof(MachineSensorSetup)) as MachineSensorSetup;
        machineSensorSetup.Initialize(rigidbody, machineInputWrapper, Ticker);

        TankTrackController tankTrackController = ComponentResolver.Resolve(typeof(TankTrackController)) as TankTrackController;
        tankTrackController.Initialize(rigidbody, machineInputWrapper, Ticker);

        DockBinder dockBinder = ComponentResolver.Resolve(typeof(DockBinder)) as DockBinder;
        dockBinder.Register(playerObject, Ticker);

        AntiGravCubeManager antiGravCubeManager = ComponentResolver.Resolve(typeof(AntiGravCubeManager)) as AntiGravCubeManager;
        antiGravCubeManager.InitialiseMachineAntiGravCubes(playerObject, Ticker);

        CubeJetCoordinator cubeJetCoordinator = ComponentResolver.Resolve(typeof(CubeJetCoordinator)) as CubeJetCoordinator;
        cubeJetCoordinator.RegisterJets(playerObject, Ticker);

        SkiManager skiManager = ComponentResolver.Resolve(typeof(SkiManager)) as SkiManager;
        skiManager.InitialiseMachineSkis(rigidbody, machineInputWrapper, Ticker);

        SpeedometerHudSetup speedometerHudSetup = new SpeedometerHudSetup();
        speedometerHudSetup.InitializeSpeedometer(rigidbody, Ticker, GameObjectFactory, CameraRigService);

        AltimeterModule altimeterModule = new AltimeterModule();
        // Ground height is read once here and handed to the altimeter at setup.
        altimeterModule.Setup(rigidbody, Ticker, GroundHeightSource.GetGroundHeight(), GameObjectFactory, CameraRigService);

        playerObject.name = StringResolver.ResolveString(85267975);

        MachineCatalog.Weapon = MonoFactory.Build<PlayerWeaponRaycast>(() => playerObject.AddComponent<PlayerWeaponRaycast>());

        InitialiseWeaponTrackers(playerObject);

        MonoFactory.Build<CurableLocalPlayer>(() => machineData.rootTransform.gameObject.AddComponent<CurableLocalPlayer>());

        AnalyticsEvents.LogTutorialStep();

        // Listeners run last, after every component and subsystem is in place.
        _onLocalPlayerSpawned(machine, machineData, localPlayer);
    }

    /// <summary>
    /// Adds an accuracy tracker to each weapon found under the object; GetComponentsInChildren
    /// skips inactive children by default. It then adds one crosshair tracker and a teleport
    /// component to the object itself.
    /// </summary>
    private void InitialiseWeaponTrackers(GameObject machine)
    {
        BaseWeapon[] weapons = machine.GetComponentsInChildren<BaseWeapon>();
        foreach (BaseWeapon baseWeapon in weapons)
        {
            baseWeapon.gameObject.AddComponent<WeaponAccuracyTracker>();
        }
        MonoFactory.Build<CrosshairWeaponTracker>(() => machine.AddComponent<CrosshairWeaponTracker>());
        machine.AddComponent<LocallyControlTeleportAway>();
    }

    /// <summary>
    /// Forwards the progress value to every registered progress listener.
    /// </summary>
    public void ReportProgress(int progress)
    {
        _onProgressReported(progress);
    }
}
