/*
 * Builds machines from cube maps for four kinds of target: a live player tank, a static player
 * tank, a team base and a fusion tower. Each build creates the cubes through a CubeFactoryContext,
 * collects their transforms and the root cube, and moves the cubes onto that path's layers. It
 * then builds colliders, creates the body through MachineAudioFactory and combines the cube
 * meshes, and team bases and towers are also bound to the build queue. Every dependency arrives by
 * property injection, and OnDependenciesInjected adds an event bus listener that later assigns an
 * owner to a machine's weapons and binds it as a player.
 */
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class MachineSpawner : ComponentBase2
{
    ISimulationCubeFactory _cubeFactory;
    ICubeCatalog _cubeCatalog;
    IMonoBehaviourFactory _monoFactory;
    ChunkStorage _grid;
    ITicker _ticker;
    MachineSetup _machineRegistry;
    EventBus _eventBus;
    ComponentEvents _modelAttacher;
    CubePowerTable _cubeTypeLookup;
    CubeHierarchyBinder _buildQueue;
    ClusterMapService _buildStateSink;
    TargetIndexTable _releaseTracker;
    LobbyStartTimer _simulationState;
    GroundHeight _groundLevelProvider;
    GameObjectPool _pool;

    /// <summary>
    /// Cube templates keyed by cube type. The same dictionary is handed to every CubeFactoryContext
    /// this spawner creates, so it outlives any single build.
    /// </summary>
    readonly Dictionary<CubeTypeID, GameObject> _cubeTemplates = new Dictionary<CubeTypeID, GameObject>();

    [Inject]
    internal IGameObjectFactory CubeObjects { private get; set; }

    [Inject]
    public ISimulationCubeFactory CubeFactory
    {
        private get { return _cubeFactory; }
        set { _cubeFactory = value; }
    }

    [Inject]
    public ICubeCatalog CubeCatalog
    {
        private get { return _cubeCatalog; }
        set { _cubeCatalog = value; }
    }

    [Inject]
    public IMonoBehaviourFactory MonoFactory
    {
        private get { return _monoFactory; }
        set { _monoFactory = value; }
    }

    [Inject]
    public ChunkStorage Grid
    {
        private get { return _grid; }
        set { _grid = value; }
    }

    [Inject]
    public ITicker Ticker
    {
        private get { return _ticker; }
        set { _ticker = value; }
    }

    [Inject]
    public MachineSetup MachineRegistry
    {
        private get { return _machineRegistry; }
        set { _machineRegistry = value; }
    }

    [Inject]
    public EventBus EventBus
    {
        private get { return _eventBus; }
        set { _eventBus = value; }
    }

    [Inject]
    public ComponentEvents ModelAttacher
    {
        private get { return _modelAttacher; }
        set { _modelAttacher = value; }
    }

    [Inject]
    public CubePowerTable CubeTypeLookup
    {
        private get { return _cubeTypeLookup; }
        set { _cubeTypeLookup = value; }
    }

    [Inject]
    public CubeHierarchyBinder BuildQueue
    {
        private get { return _buildQueue; }
        set { _buildQueue = value; }
    }

    [Inject]
    public ClusterMapService BuildStateSink
    {
        private get { return _buildStateSink; }
        set { _buildStateSink = value; }
    }

    [Inject]
    public TargetIndexTable ReleaseTracker
    {
        private get { return _releaseTracker; }
        set { _releaseTracker = value; }
    }

    [Inject]
    public LobbyStartTimer SimulationState
    {
        private get { return _simulationState; }
        set { _simulationState = value; }
    }

    [Inject]
    public GroundHeight GroundLevelProvider
    {
        private get { return _groundLevelProvider; }
        set { _groundLevelProvider = value; }
    }

    [Inject]
    public GameObjectPool Pool
    {
        private get { return _pool; }
        set { _pool = value; }
    }

    /// <summary>
    /// Must run after injection because it reads EventBus. From then on, each status message
    /// reaches AssignOwner.
    /// </summary>
    public void OnDependenciesInjected()
    {
        EventBus.AddStatusListener(OnPayloadReceived);
    }

    /// <summary>
    /// Forwards the owner id and machine carried by each status message.
    /// </summary>
    public void OnPayloadReceived(CubeViewInfo info)
    {
        AssignOwner(info.ownerId, info.machine);
    }

    /// <summary>
    /// Builds a live player tank. The machine is passed by ref so the lists, pivot and renderers
    /// assigned below reach the caller's variable. Transforms and the root cube are collected
    /// before FillMachineData receives them. CreateMachine, which reads hitHistory's centre of mass
    /// and size for the spawn offset, runs after that call. The body has to exist before fire
    /// timing, physics and player setup are attached to it.
    /// </summary>
    public void BuildPlayerTank(ref WeaponTargetingData machine, Vector3 position, Quaternion rotation, bool isLocalPlayer, out CubeGraphWalker graph, out BodyPart body)
    {
        GameObject machineObject;
        FasterList<CubeTransform> cubeTransforms;

        CubeFactoryContext factory = new CubeFactoryContext(CubeFactory, CubeCatalog, CubeTypeLookup, _cubeTemplates, CubeObjects);
        // Player tanks share the injected Grid, while the other build methods give each machine a
        // new CubeGrid.
        graph = factory.BuildCubes(machine.machineModel.GetCubeMap(), Grid, ref machine.isFiring, TargetType.Player);

        machine.targetSelector = Grid;
        machine.candidateTargets = new FasterList<CubeData>(graph.CollectItems());
        machine.muzzleTransforms = new FasterList<Transform>();
        cubeTransforms = new FasterList<CubeTransform>();

        CubeData rootCube = null;
        // Fills muzzleTransforms and cubeTransforms in reverse cube order and returns the root
        // cube's transform as aimPivot, or null if no cube is a root type.
        CollectCubeTransforms(Grid, machine.candidateTargets, machine.muzzleTransforms, cubeTransforms, out machine.aimPivot, out rootCube);
        MachineRegistry.FillMachineData(machine.hitHistory, machine.aimPivot, rootCube, machine.candidateTargets, machine.isFiring);
        // SetPlayerLayers moves cube colliders to LayerIndex02, the same layer passed to
        // BuildColliders on the next line.
        SetPlayerLayers(machine.muzzleTransforms);

        Transform[] colliders = graph.model.BuildColliders(Layers.LayerIndex02, 3f, Pool);
        body = CreateMachine(machine, machine.muzzleTransforms, machine.candidateTargets, colliders, position, rotation, machine.targetSelector, TargetType.Player);

        // The rigidbody's GameObject is used as the machine object for fire timing, physics and
        // the renderer search below.
        machineObject = body.rigidbody.gameObject;
        AttachFireTiming(machine, machineObject);
        // Gravity and non-kinematic physics are turned on at once, or deferred until the lobby
        // timer finishes.
        EnablePhysics(machineObject);

        CubeChunkCombiner.BuildCombinedObject(machine.aimPivot, cubeTransforms, machine.aimPivot, TargetType.Player);
        MachineRegistry.SetupPlayerMachine(machine.muzzleTransforms, body, machine.hitHistory, isLocalPlayer);

        // Renderers are gathered last, after attachment and mesh combining, from every child of
        // the rigidbody's object.
        machine.renderers = machineObject.GetComponentsInChildren<Renderer>();
    }

    void AttachFireTiming(WeaponTargetingData machine, GameObject machineObject)
    {
        MachineAudioFactory.AttachPrimaryFireTiming(ModelAttacher, MonoFactory, machine, machineObject);
    }

    /// <summary>
    /// Makes two passes over each cube, and GetComponentsInChildren includes the cube itself. Every
    /// transform on LayerIndex03 first moves to LayerIndex01, then every collider not on
    /// LayerIndex18 moves to LayerIndex02. Because the collider pass runs second, a collider first
    /// moved from LayerIndex03 to LayerIndex01 ends on LayerIndex02. Only colliders on LayerIndex18
    /// keep their layer.
    /// </summary>
    void SetPlayerLayers(FasterList<Transform> cubeTransforms)
    {
        foreach (Transform cubeTransform in cubeTransforms)
        {
            Transform[] children = cubeTransform.GetComponentsInChildren<Transform>();

            foreach (Transform child in children)
            {
                if (child.gameObject.layer == Layers.LayerIndex03)
                {
                    child.gameObject.layer = Layers.LayerIndex01;
                }
            }

            Collider[] colliders = cubeTransform.GetComponentsInChildren<Collider>();

            foreach (Collider collider in colliders)
            {
                if (collider.gameObject.layer != Layers.LayerIndex18)
                {
                    collider.gameObject.layer = Layers.LayerIndex02;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing for an object without a Rigidbody. If the lobby timer is already closed, the
    /// body is released at once; otherwise a handler that captures this body is added to OnFinished
    /// and releases it then.
    /// </summary>
    void EnablePhysics(GameObject machineObject)
    {
        Rigidbody body = machineObject.rigidbody;

        if (body != null)
        {
            if (SimulationState.IsClosed())
            {
                body.isKinematic = false;
                body.useGravity = true;
            }
            else
            {
                SimulationState.OnFinished += () =>
                {
                    body.isKinematic = false;
                    body.useGravity = true;
                };
            }
        }
    }

    /// <summary>
    /// Builds a player tank on its own CubeGrid, with colliders on LayerIndex04 and 5f instead of
    /// 3f. It skips SetupPlayerMachine and EnablePhysics. Instead it attaches track, ski, tuning
    /// and ground-height helpers, secondary fire timing and FillPhysicsData to the rigidbody.
    /// Renderers come from body.root rather than from the rigidbody's object.
    /// </summary>
    public void BuildPlayerTankStatic(ref WeaponTargetingData machine, Vector3 position, Quaternion rotation, out CubeGraphWalker graph, out BodyPart body)
    {
        CubeFactoryContext factory = new CubeFactoryContext(CubeFactory, CubeCatalog, CubeTypeLookup, _cubeTemplates, CubeObjects);
        machine.targetSelector = new CubeGrid();
        graph = factory.BuildCubes(machine.machineModel.GetCubeMap(), machine.targetSelector, ref machine.isFiring, TargetType.Player);

        machine.candidateTargets = new FasterList<CubeData>(graph.CollectItems());
        machine.muzzleTransforms = new FasterList<Transform>();
        FasterList<CubeTransform> cubeTransforms = new FasterList<CubeTransform>();

        CubeData rootCube = null;
        CollectCubeTransforms(machine.targetSelector, machine.candidateTargets, machine.muzzleTransforms, cubeTransforms, out machine.aimPivot, out rootCube);
        MachineRegistry.FillMachineData(machine.hitHistory, machine.aimPivot, rootCube, machine.candidateTargets, machine.isFiring);
        // Only colliders are moved here. Transforms on LayerIndex03 keep their layer, unlike in
        // the live player path.
        SetStaticLayers(machine.muzzleTransforms);

        Transform[] colliders = graph.model.BuildColliders(Layers.LayerIndex04, 5f, Pool);
        body = CreateMachine(machine, machine.muzzleTransforms, machine.candidateTargets, colliders, position, rotation, machine.targetSelector, TargetType.Player);

        AttachRemoteManagers(body.rigidbody);
        MachineAudioFactory.AttachSecondaryFireTiming(ModelAttacher, MonoFactory, machine, body.rigidbody.gameObject);

        CubeChunkCombiner.BuildCombinedObject(machine.aimPivot, cubeTransforms, machine.aimPivot, TargetType.Player);
        MachineRegistry.FillPhysicsData(body.rigidbody, machine.hitHistory);

        machine.renderers = body.root.GetComponentsInChildren<Renderer>();
    }

    /// <summary>
    /// Builds a team base on a new CubeGrid. The body becomes the first entry of a new bodyParts
    /// list, which ReparentToRoot reads at index 0. The machine is then bound to the build queue as
    /// TeamBase and stateChanged(false, true) is raised, as AssignOwner does for players.
    /// </summary>
    public void BuildTeamBaseTank(ref WeaponTargetingData machine, Vector3 position, Quaternion rotation, out CubeGraphWalker graph)
    {
        CubeFactoryContext factory = new CubeFactoryContext(CubeFactory, CubeCatalog, CubeTypeLookup, _cubeTemplates, CubeObjects);
        machine.targetSelector = new CubeGrid();
        graph = factory.BuildCubes(machine.machineModel.GetCubeMap(), machine.targetSelector, ref machine.isFiring, TargetType.TeamBase);

        machine.candidateTargets = new FasterList<CubeData>(graph.CollectItems());
        machine.muzzleTransforms = new FasterList<Transform>();
        FasterList<CubeTransform> cubeTransforms = new FasterList<CubeTransform>();

        CubeData rootCube = null;
        CollectCubeTransforms(machine.targetSelector, machine.candidateTargets, machine.muzzleTransforms, cubeTransforms, out machine.aimPivot, out rootCube);
        MachineRegistry.FillMachineData(machine.hitHistory, machine.aimPivot, rootCube, machine.candidateTargets, machine.isFiring);
        // The aim pivot is passed so the root cube is skipped and its own children keep their
        // layers.
        SetTeamBaseLayers(machine.muzzleTransforms, machine.aimPivot);

        Transform[] colliders = graph.model.BuildColliders(Layers.LayerIndex19, 3f, Pool);
        // A new list is created on every build, so any body parts already held by this machine are
        // replaced.
        machine.bodyParts = new List<BodyPart>();
        BodyPart body = CreateMachine(machine, machine.muzzleTransforms, machine.candidateTargets, colliders, position, rotation, machine.targetSelector, TargetType.TeamBase);
        machine.bodyParts.Add(body);

        CubeChunkCombiner.BuildCombinedObject(machine.aimPivot, cubeTransforms, machine.aimPivot, TargetType.TeamBase);
        // Runs after mesh combining. Every object on LayerIndex12 under the aim pivot at that
        // moment is moved under the body's root.
        ReparentToRoot(machine.bodyParts[0].root, machine.aimPivot);

        BuildQueue.Bind(machine.lockedIndex, TargetType.TeamBase, machine.candidateTargets, BuildStateSink, ReleaseTracker);
        machine.stateChanged(false, true);
    }

    /// <summary>
    /// Follows the same steps as the team base but uses LayerIndex21 and TargetType.FusionTower. It
    /// skips FillMachineData and uses the origin and identity rotation instead of a pose given by
    /// the caller.
    /// </summary>
    public void BuildFusionTower(ref WeaponTargetingData machine, out CubeGraphWalker graph, out BodyPart body)
    {
        CubeFactoryContext factory = new CubeFactoryContext(CubeFactory, CubeCatalog, CubeTypeLookup, _cubeTemplates, CubeObjects);
        machine.targetSelector = new CubeGrid();
        graph = factory.BuildCubes(machine.machineModel.GetCubeMap(), machine.targetSelector, ref machine.isFiring, TargetType.FusionTower);

        machine.candidateTargets = new FasterList<CubeData>(graph.CollectItems());
        machine.muzzleTransforms = new FasterList<Transform>();
        FasterList<CubeTransform> cubeTransforms = new FasterList<CubeTransform>();

        CubeData rootCube = null;
        CollectCubeTransforms(machine.targetSelector, machine.candidateTargets, machine.muzzleTransforms, cubeTransforms, out machine.aimPivot, out rootCube);
        SetFusionTowerLayers(machine.muzzleTransforms, machine.aimPivot);

        Transform[] colliders = graph.model.BuildColliders(Layers.LayerIndex21, 3f, Pool);
        machine.bodyParts = new List<BodyPart>();
        // CreateMachine still derives an offset from hitHistory. With position zero, the offset is
        // just the negated adjusted centre.
        body = CreateMachine(machine, machine.muzzleTransforms, machine.candidateTargets, colliders, Vector3.zero, Quaternion.identity, machine.targetSelector, TargetType.FusionTower);
        machine.bodyParts.Add(body);

        CubeChunkCombiner.BuildCombinedObject(machine.aimPivot, cubeTransforms, machine.aimPivot, TargetType.FusionTower);
        ReparentToRoot(machine.bodyParts[0].root, machine.aimPivot);

        BuildQueue.Bind(machine.lockedIndex, TargetType.FusionTower, machine.candidateTargets, BuildStateSink, ReleaseTracker);
        machine.stateChanged(false, true);
    }

    /// <summary>
    /// Every collider under each cube, except those on LayerIndex18, moves to LayerIndex04, the
    /// layer BuildPlayerTankStatic passes to BuildColliders.
    /// </summary>
    void SetStaticLayers(FasterList<Transform> cubeTransforms)
    {
        foreach (Transform cubeTransform in cubeTransforms)
        {
            Collider[] colliders = cubeTransform.GetComponentsInChildren<Collider>();

            foreach (Collider collider in colliders)
            {
                if (collider.gameObject.layer != Layers.LayerIndex18)
                {
                    collider.gameObject.layer = Layers.LayerIndex04;
                }
            }
        }
    }

    /// <summary>
    /// Works like SetPlayerLayers, except that both passes move objects to LayerIndex19 and the
    /// cube whose transform is the root is skipped entirely.
    /// </summary>
    void SetTeamBaseLayers(FasterList<Transform> cubeTransforms, Transform rootTransform)
    {
        for (int i = 0; i < cubeTransforms.Count; i++)
        {
            Transform cubeTransform = cubeTransforms[i];

            if (cubeTransform == rootTransform)
            {
                continue;
            }

            Transform[] children = cubeTransform.GetComponentsInChildren<Transform>();

            foreach (Transform child in children)
            {
                if (child.gameObject.layer == Layers.LayerIndex03)
                {
                    child.gameObject.layer = Layers.LayerIndex19;
                }
            }

            Collider[] colliders = cubeTransform.GetComponentsInChildren<Collider>();

            foreach (Collider collider in colliders)
            {
                if (collider.gameObject.layer != Layers.LayerIndex18)
                {
                    collider.gameObject.layer = Layers.LayerIndex19;
                }
            }
        }
    }

    /// <summary>
    /// The children are gathered before any reparenting, so moving one does not disturb the loop.
    /// GetComponentsInChildren includes rootTransform itself, so it would move too if it sat on
    /// LayerIndex12.
    /// </summary>
    void ReparentToRoot(GameObject root, Transform rootTransform)
    {
        Transform[] children = rootTransform.GetComponentsInChildren<Transform>();

        foreach (Transform child in children)
        {
            if (child.gameObject.layer == Layers.LayerIndex12)
            {
                child.gameObject.transform.parent = root.transform;
            }
        }
    }

    /// <summary>
    /// Identical to SetTeamBaseLayers except that every target layer is LayerIndex21, the layer
    /// BuildFusionTower gives to BuildColliders.
    /// </summary>
    void SetFusionTowerLayers(FasterList<Transform> cubeTransforms, Transform rootTransform)
    {
        for (int i = 0; i < cubeTransforms.Count; i++)
        {
            Transform cubeTransform = cubeTransforms[i];

            if (cubeTransform == rootTransform)
            {
                continue;
            }

            Transform[] children = cubeTransform.GetComponentsInChildren<Transform>();

            foreach (Transform child in children)
            {
                if (child.gameObject.layer == Layers.LayerIndex03)
                {
                    child.gameObject.layer = Layers.LayerIndex21;
                }
            }

            Collider[] colliders = cubeTransform.GetComponentsInChildren<Collider>();

            foreach (Collider collider in colliders)
            {
                if (collider.gameObject.layer != Layers.LayerIndex18)
                {
                    collider.gameObject.layer = Layers.LayerIndex21;
                }
            }
        }
    }

    /// <summary>
    /// Walks the cubes from last to first and looks up each cube's object in the grid by its grid
    /// position, so both output lists end up in reverse cube order. Both out values start null and
    /// stay null if no cube is a root type. With several root cubes, each later hit overwrites the
    /// earlier one, so the lowest index wins. For example, roots at indices 2 and 7 yield the cube
    /// at index 2.
    /// </summary>
    void CollectCubeTransforms(ChunkStorage grid, FasterList<CubeData> cubes, FasterList<Transform> transforms, FasterList<CubeTransform> cubeTransforms, out Transform rootTransform, out CubeData rootCube)
    {
        rootTransform = null;
        rootCube = null;

        for (int i = cubes.Count - 1; i >= 0; i--)
        {
            CubeData cube = cubes[i];
            // Requires that the grid holds an object at every cube's grid position.
            Transform cubeTransform = grid.GetCubeObject(cube.gridPosition).transform;

            cubeTransforms.Add(new CubeTransform(cubeTransform, cube));
            transforms.Add(cubeTransform);

            if (CubeTypeLookup.IsRootCube(cube.GetInfo().cubeType))
            {
                rootTransform = cubeTransform;
                rootCube = cube;
            }
        }
    }

    /// <summary>
    /// Gives each weapon cube's targeting the owner id and the machine's locked index, then sets
    /// the ammo source's owner if there is one. It then binds the machine to the build queue as a
    /// player and raises stateChanged(false, true). Cubes in the NotAWeapon or TeslaRam categories
    /// are skipped, and so is any weapon cube without a BaseWeapon component.
    /// </summary>
    void AssignOwner(int ownerId, WeaponTargetingData machine)
    {
        for (int i = machine.candidateTargets.Count - 1; i >= 0; i--)
        {
            CubeData cube = machine.candidateTargets[i];
            WeaponCategory category = cube.GetInfo().weaponCategory;

            if (category != WeaponCategory.NotAWeapon && category != WeaponCategory.TeslaRam)
            {
                Transform cubeTransform = machine.targetSelector.GetCubeObject(cube.gridPosition).transform;
                BaseWeapon weapon = cubeTransform.GetComponent<BaseWeapon>();

                if (weapon != null)
                {
                    weapon.GetTargeting().SetOwner(ownerId, machine.lockedIndex);
                }
            }
        }

        // ammoSource is optional; a machine without one only skips this step.
        if (machine.ammoSource != null)
        {
            machine.ammoSource.SetOwner(ownerId);
        }

        BuildQueue.Bind(machine.lockedIndex, TargetType.Player, machine.candidateTargets, BuildStateSink, ReleaseTracker);
        machine.stateChanged(false, true);
    }

    /// <summary>
    /// Computes an offset that puts a point half a size below the centre of mass, keeping its x and
    /// z, at position. Example: a centre of mass of (1, 3, 1) and a size of 4 give a bottom y of 1
    /// and an adjusted centre of (1, 1, 1), so a position of (10, 0, 5) yields an offset of (9, -1,
    /// 4).
    /// </summary>
    BodyPart CreateMachine(WeaponTargetingData machine, FasterList<Transform> transforms, FasterList<CubeData> cubes, Transform[] colliders, Vector3 position, Quaternion rotation, ChunkStorage grid, TargetType targetType)
    {
        Vector3 offset = Vector3.zero;
        Vector3 center = machine.hitHistory.centerOfMass;
        Vector3 bottom = center - Vector3.one * machine.hitHistory.size * 0.5f;
        center.y = bottom.y;
        offset = position - center;

        BodyPart body = MachineAudioFactory.CreateMachine(machine, transforms, cubes, colliders, offset, position, rotation, MonoFactory, grid, targetType);
        return body;
    }

    /// <summary>
    /// Each helper is created locally and given the rigidbody and the ticker, and none is stored in
    /// a field of this spawner. The ground-height helper also receives the ground height, read once
    /// during this call.
    /// </summary>
    void AttachRemoteManagers(Rigidbody body)
    {
        TankTrackRemoteManager tankTrackRemoteManager = new TankTrackRemoteManager();
        tankTrackRemoteManager.InitialiseMachineTankTracks(body, Ticker);

        Simulation.SkiRemoteManager skiRemoteManager = new Simulation.SkiRemoteManager();
        skiRemoteManager.InitialiseMachineSkis(body, Ticker);

        DefaultTuning tuning = new DefaultTuning();
        tuning.Initialize(body, Ticker);

        PriorityCommand groundHeight = new PriorityCommand();
        groundHeight.Initialize(body, GroundLevelProvider.GetGroundHeight(), Ticker);
    }
}
