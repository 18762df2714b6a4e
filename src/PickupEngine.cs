/*
 * Spawns a player's machine from a transform message and places it on the ground. StartSpawn and
 * StartDespawn both run the same coroutine on the task runner, and only StartSpawn asks for a
 * freeze. The coroutine resets the machine's cube group and rebuilds cube links each frame until
 * the group set is empty. It then queues a closure that the next PhysicsTick runs, so the
 * rigidbody is moved inside the physics step. Freezing makes the body kinematic for a second and
 * switches every registered activatable on and then off; activatables arrive through the Add and
 * Remove component hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Svelto.DataStructures;
using Svelto.ES.Legacy;
using Svelto.IoC;
using Svelto.Ticker;

sealed class PickupEngine : IEngine, IPhysicallyTickable
{
    HealingDistributor _entityLookup;
    MachineCubeSystem _playerDataWriter;
    MachineStore _viewFactory;
    EventBus _eventDispatcher;
    ReplayBuffers _equipmentService;
    ITargetRegistry _playerStateService;
    TargetAssignments _playerAttributes;
    ActionBridge _playerNameProvider;
    TargetIndexTable _playerIdMapper;
    KeyedFlagRegistry _playerExistence;

    /// <summary>
    /// Closures queued by SpawnPlayer and drained by PhysicsTick; each one runs once and is then
    /// removed.
    /// </summary>
    FasterList<Action> _functionsForPhysicsTick = new FasterList<Action>();
    /// <summary>
    /// Filled through Add and Remove; SetActivatablesActive switches all of them together, not only
    /// those of the frozen machine.
    /// </summary>
    FasterList<IActivatable> _activatables = new FasterList<IActivatable>();

    public PickupEngine()
    {}

    [Inject]
    internal HealingDistributor EntityLookupDependency
    {
        set { _entityLookup = value; }
        private get { return _entityLookup; }
    }

    [Inject]
    internal MachineCubeSystem PlayerDataWriterDependency
    {
        set { _playerDataWriter = value; }
        private get { return _playerDataWriter; }
    }

    [Inject]
    internal MachineStore ViewFactoryDependency
    {
        set { _viewFactory = value; }
        private get { return _viewFactory; }
    }

    [Inject]
    internal EventBus EventDispatcherDependency
    {
        set { _eventDispatcher = value; }
        private get { return _eventDispatcher; }
    }

    [Inject]
    internal ReplayBuffers EquipmentServiceDependency
    {
        set { _equipmentService = value; }
        private get { return _equipmentService; }
    }

    [Inject]
    internal ITargetRegistry PlayerStateServiceDependency
    {
        set { _playerStateService = value; }
        private get { return _playerStateService; }
    }

    [Inject]
    internal TargetAssignments PlayerAttributesDependency
    {
        set { _playerAttributes = value; }
        private get { return _playerAttributes; }
    }

    [Inject]
    internal ActionBridge PlayerNameProviderDependency
    {
        set { _playerNameProvider = value; }
        private get { return _playerNameProvider; }
    }

    [Inject]
    internal TargetIndexTable PlayerIdMapperDependency
    {
        set { _playerIdMapper = value; }
        private get { return _playerIdMapper; }
    }

    [Inject]
    internal KeyedFlagRegistry PlayerExistenceDependency
    {
        set { _playerExistence = value; }
        private get { return _playerExistence; }
    }

    internal void StartSpawn(MachineTransformMessage aMessage)
    {
        TaskRunner.Instance.Run(SpawnPlayer(aMessage, true), true);
    }

    internal void StartDespawn(MachineTransformMessage aMessage)
    {
        TaskRunner.Instance.Run(SpawnPlayer(aMessage, false), true);
    }

    /// <summary>
    /// Runs as a coroutine: it waits on the cube group, then defers the actual placement to the
    /// physics tick; shouldFreeze decides only whether the body is frozen for one second.
    /// </summary>
    IEnumerator SpawnPlayer(MachineTransformMessage aMessage, bool shouldFreeze)
    {
        int playerId = aMessage.machineId;
        // The message carries the player id; cube lookups, the writer and the view store take the
        // mapped entity id, while existence, team, name and registration use the player id.
        int entityId = PlayerIdMapperDependency.GetExtra(TargetType.Player, playerId);

        PlayerDataWriterDependency.ResetCubeGroup(TargetType.Player, entityId);

        HashSet<CubeData> entityGroup = EntityLookupDependency.GetTargets(TargetType.Player, entityId);

        // The same set object is checked every frame, so RebuildCubeLinks must drain it; while it
        // still holds cubes the coroutine stays in this loop.
        while (entityGroup.Count > 0)
        {
            PlayerDataWriterDependency.RebuildCubeLinks(entityGroup, TargetType.Player, entityId);

            yield return null;
        }

        // If the player is not selected once the wait ends, nothing is queued and the spawn does
        // nothing.
        if (PlayerExistenceDependency.IsSelected(playerId))
        {
            WeaponTargetingData playerView = ViewFactoryDependency.GetById(entityId);

            int playerTeam = PlayerAttributesDependency.GetTargetSlot(TargetType.Player, playerId);

            // The body comes from the first pending hit, so the view must hold at least one entry
            // here.
            Rigidbody playerBody = playerView.bodyParts[0].rigidbody;

            if (shouldFreeze && PlayerAttributesDependency.IsPlayerSlot(playerId))
            {
                TaskRunner.Instance.Run(FreezeBody(playerBody, 1f), true);
            }

            Action onSpawned = () =>
            {
                // Checked again because the player can stop being selected between queuing and the
                // next physics tick.
                if (PlayerExistenceDependency.IsSelected(playerId))
                {
                    playerView.weaponObject.SetActive(true);
                    playerView.stateChanged(false, true);

                    PlaceMachine(
                        playerBody,
                        playerView,
                        aMessage.rotation,
                        aMessage.position,
                        aMessage.velocity,
                        aMessage.angularVelocity);

                    // Inertia tensor and its rotation are set again from the setup data after the
                    // body has been moved.
                    playerBody.inertiaTensor = playerView.hitHistory.inertiaTensor;
                    playerBody.inertiaTensorRotation = playerView.hitHistory.inertiaTensorRotation;

                    if (!PlayerAttributesDependency.IsPlayerSlot(playerId))
                    {
                        // Only players for whom IsPlayerSlot is false get their locked index and
                        // pending hits stored.
                        EquipmentServiceDependency.Store(playerId, playerView.lockedIndex, playerView.bodyParts);
                    }

                    PlayerStateServiceDependency.Register(TargetType.Player, playerId);

                    string playerName = PlayerNameProviderDependency.GetLabel(playerId);

                    CubeViewInfo viewInfo = new CubeViewInfo(
                        playerId,
                        playerName,
                        playerTeam,
                        PlayerAttributesDependency.IsPlayerAt(playerTeam),
                        playerView);

                    EventDispatcherDependency.RaiseItemChanged(viewInfo);
                }
            };

            // Deferred rather than run now, so position, rotation and forces are applied during
            // PhysicsTick.
            _functionsForPhysicsTick.Add(onSpawned);
        }
    }

    /// <summary>
    /// Counts duration down by frame time: with 1 second at a 0.016 s frame time, the loop yields
    /// for about 62 frames before the body is released.
    /// </summary>
    IEnumerator FreezeBody(Rigidbody body, float duration)
    {
        body.isKinematic = true;
        SetActivatablesActive(true);

        while ((duration -= Time.deltaTime) > 0f)
        {
            yield return null;
        }

        body.isKinematic = false;
        SetActivatablesActive(false);
    }

    /// <summary>
    /// Drops the machine onto the ground under the target position and tilts it to the surface,
    /// then sets the body's pose and applies velocity and spin as instant velocity changes, which
    /// ignore mass.
    /// </summary>
    void PlaceMachine(
        Rigidbody body,
        WeaponTargetingData data,
        Quaternion rotation,
        Vector3 position,
        Vector3 velocity,
        Vector3 angularVelocity)
    {
        MachineSetupData setupData = data.hitHistory;

        // The ray starts raycastHeight above the target and reaches at most 16 units down; with no
        // hit, the unadjusted pose is used.
        Vector3 rayOrigin = position + Vector3.up * setupData.raycastHeight;
        Vector3 centerOffset = rotation * setupData.centerOffset;

        RaycastHit hit;

        if (Physics.Raycast(rayOrigin, Vector3.down, out hit, 16f, Layers.CollisionMask03))
        {
            // Rotation and centre offset are both turned by the same alignment, so the offset
            // stays consistent with the tilted machine.
            Quaternion alignment = Quaternion.FromToRotation(Vector3.up, hit.normal);

            rotation = alignment * rotation;
            centerOffset = alignment * centerOffset;

            // Example: raycastHeight 2 and hit distance 5 give groundDistance 3; with groundOffset
            // 1 the gap is 2, so the machine moves down 1.8 and rests 0.2 above its set offset.
            float groundDistance = hit.distance - setupData.raycastHeight;
            float gap = groundDistance - setupData.groundOffset;

            Vector3 euler = rotation.eulerAngles;
            // Only pitch and roll build this up direction, so yaw does not change where the push
            // goes.
            Vector3 up = Quaternion.Euler(euler.x, 0f, euler.z) * Vector3.up;

            position -= up * (gap - 0.2f);
        }

        // The rotated centre offset is subtracted so the machine's centre, not its origin, lands
        // on the computed position.
        body.position = position - centerOffset;
        body.rotation = rotation;
        body.AddForce(velocity, ForceMode.VelocityChange);
        body.AddTorque(angularVelocity, ForceMode.VelocityChange);
    }

    public void PhysicsTick(float deltaTime)
    {
        // Runs and removes index 0 until the list is empty, so any action added while draining
        // also runs in this same tick.
        while (_functionsForPhysicsTick.Count > 0)
        {
            _functionsForPhysicsTick[0]();

            _functionsForPhysicsTick.UnorderredRemoveAt(0);
        }
    }

    void SetActivatablesActive(bool newState)
    {
        for (int i = 0; i < _activatables.Count; i++)
        {
            _activatables[i].SetActive(newState);
        }
    }

    #region Virtuals
    /// <summary>
    /// Tells the engine framework to route only IActivatable components to Add and Remove.
    /// </summary>
    public Type[] AcceptedComponents()
    {
        return new Type[] { typeof(IActivatable) };
    }

    public void Add(IComponent obj)
    {
        _activatables.Add(obj as IActivatable);
    }

    public void Remove(IComponent obj)
    {
        _activatables.UnorderredRemove(obj as IActivatable);
    }
    #endregion
}
