/*
 * Handles request throttling, garage slot actions, replay of other players' weapon fire, and an
 * in-game chat session. RequestThrottle refuses a request when four of them come within four
 * seconds, then keeps refusing for a penalty time that grows each time. GarageSlotSelector gets
 * its services by injecting itself in its constructor, and then runs slot loading, purchase and
 * rename requests. WeaponFireDispatcher turns a network fire event into world positions, picks
 * behaviour by weapon category, and tells registered listeners. LobbySessionPresenter builds a
 * session id from match details and ends the session when a chat message arrives with no platoon.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

/// <summary>
/// All state is static, so every caller in the process shares one throttle.
/// </summary>
internal static class RequestThrottle {
    private static List<float> _requestTimes = new List<float>();
    private static int _penaltyCount = 0;
    private static float _penaltyStartTime = 0f;
    private static bool _resetPending = false;
    /// <summary>
    /// A request that triggers a burst is recorded but still refused. After a penalty, the next
    /// request that is accepted first clears the old timestamps, so they do not count against later
    /// requests.
    /// </summary>
    public static bool TryAcquire() {
        if (IsPenalized()) {
            return false;
        }
        if (_resetPending) {
            _requestTimes.Clear();
            _resetPending = false;
        }
        if (RecordRequestAndDetectBurst()) {
            StartPenalty();
            return false;
        }
        return true;
    }
    private static void StartPenalty() {
        // _penaltyCount is only ever increased, so each penalty is longer: 10 seconds after the
        // first, 20 after the second.
        _penaltyCount++;
        _penaltyStartTime = Time.realtimeSinceStartup;
        _resetPending = true;
    }
    private static bool IsPenalized() {
        // While _penaltyCount is 0, the limit is 0 and elapsed time is never below it, so there is
        // no penalty before the first burst.
        return Time.realtimeSinceStartup - _penaltyStartTime < 10f * _penaltyCount;
    }
    /// <summary>
    /// Keeps a sliding window of the last four timestamps and trims it back to three. For example,
    /// requests at 0, 1, 2 and 3.5 seconds span 3.5 seconds, which is at most 4, so the fourth is a
    /// burst.
    /// </summary>
    private static bool RecordRequestAndDetectBurst() {
        bool isBurst = false;
        _requestTimes.Add(Time.realtimeSinceStartup);
        if (_requestTimes.Count >= 4) {
            if (_requestTimes[3] - _requestTimes[0] <= 4f) {
                isBurst = true;
            }
            _requestTimes.RemoveAt(0);
        }
        return isBurst;
    }
}
internal sealed class GarageSlotSelector {
    private Mothership.GarageView _garageView;
    /// <summary>
    /// Injection runs at the end of the constructor, so the injected properties are set only after
    /// SetSlotSelector has been called.
    /// </summary>
    public GarageSlotSelector(Mothership.GarageView garageView, IContainer container) {
        _garageView = garageView;
        _garageView.SetSlotSelector(this);
        container.Inject<GarageSlotSelector>(this);
    }
    [Inject]
    internal GarageController GarageData { private get; set; }
    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }
    [Inject]
    internal CubeCollection PlayerData { private get; set; }
    /// <summary>
    /// Does nothing while a load is already in progress. Cubes are cleared after the slot is
    /// selected and before it loads, so the new slot does not build on the old slot's cubes.
    /// </summary>
    public void TryEquipLoadout(uint loadoutId, bool option) {
        if (!GarageData.IsLoading()) {
            GarageData.BeginLoading();
            GarageData.SelectSlot(loadoutId, option);
            PlayerData.ClearAllCubes();
            GarageData.LoadGarageSlot();
            GarageData.UpdateRobotName();
            GarageData.ValidateAndSwitchGarage();
            GarageData.EndLoading();
        }
    }
    /// <summary>
    /// The command runs at once, and no answer handler is attached.
    /// </summary>
    public void SendPurchaseRequest(uint itemId) {
        PurchaseCommand command = RequestFactory.Create<PurchaseCommand, uint>(itemId);
        command.Execute();
    }
    /// <summary>
    /// The local name changes before the request is sent. A success does nothing more; a failure
    /// goes to OnNameChangeFailed.
    /// </summary>
    public void SubmitNameChange(string newName) {
        GarageData.SetRobotName(newName);
        NameChangeRequest request = RequestFactory.Create<NameChangeRequest, NameChangeData>(new NameChangeData(GarageData.CurrentGarageSlot, newName));
        request.SetAnswer(new ServiceAnswer<string>(result => { }, OnNameChangeFailed));
        request.Execute();
    }
    /// <summary>
    /// Shows the standard error window and ends the garage loading state.
    /// </summary>
    private void OnNameChangeFailed(ServiceBehaviour behaviour) {
        ErrorWindow.ShowStandardErrorWindow(behaviour);
        GarageData.EndLoading();
    }
}
internal sealed class WeaponFireDispatcher {
    /// <summary>
    /// Both delegates start as empty lambdas, so Invoke works with no subscribers and still works
    /// after every listener is removed.
    /// </summary>
    private Action<NanoBeamWeapon, BeamHitState, Vector3> _impactListeners = delegate { };
    private Action<TeslaRamController, Vector3, TargetType> _shotListeners = delegate { };
    public WeaponFireDispatcher() {
    }
    public void AddImpactListener(Action<NanoBeamWeapon, BeamHitState, Vector3> listener) {
        _impactListeners += listener;
    }
    public void RemoveImpactListener(Action<NanoBeamWeapon, BeamHitState, Vector3> listener) {
        _impactListeners -= listener;
    }
    public void AddShotListener(Action<TeslaRamController, Vector3, TargetType> listener) {
        _shotListeners += listener;
    }
    public void RemoveShotListener(Action<TeslaRamController, Vector3, TargetType> listener) {
        _shotListeners -= listener;
    }
    [Inject]
    internal ITargetRegistry WeaponRegistry { private get; set; }
    [Inject]
    internal CameraProbe TargetLookup { private get; set; }
    [Inject]
    internal TargetAssignments CooldownTracker { private get; set; }
    [Inject]
    internal AmmoService AmmoService { private get; set; }
    [Inject]
    internal BodyLookup BodyLookup { private get; set; }
    [Inject]
    internal ModelRepository WeaponSlots { private get; set; }
    [Inject]
    internal TargetIndexTable GridTargeting { private get; set; }
    /// <summary>
    /// The event is skipped when the shooter's mapped index is a player slot or the target is dead.
    /// Any exception is logged and not thrown on, so one bad event does not stop the caller.
    /// </summary>
    public void FireWeapon(TargetType targetType, FireRequest request, bool applyForce, Byte3 weaponCell, int shooterId, Vector3 hitOffset) {
        int shooterIndex = GridTargeting.Get(TargetType.Player, shooterId);
        bool shooterIsPlayer = CooldownTracker.IsPlayerSlot(shooterIndex);
        int targetIndex = GridTargeting.Get(targetType, request.SlotId);
        bool targetIgnored = WeaponRegistry.IsTargetDead(targetType, targetIndex);
        if (!shooterIsPlayer && !targetIgnored) {
            try {
                ChunkStorage chunks = TargetLookup.FindGrid(targetType, request.SlotId);
                Rigidbody body = BodyLookup.GetRigidbody(targetType, request.SlotId);
                FireAtTarget(request, applyForce, ref weaponCell, shooterId, ref hitOffset, chunks, body, targetType);
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }
    }
    /// <summary>
    /// A cell with no cube passes null cube data to the weapon. If the weapon object is missing, or
    /// the category is not one of the four cases, nothing happens.
    /// </summary>
    private void FireAtTarget(FireRequest request, bool applyForce, ref Byte3 weaponCell, int shooterId, ref Vector3 hitOffset, ChunkStorage chunks, Rigidbody body, TargetType targetType) {
        BaseWeapon weapon;
        Vector3 hitPosition;
        CubeData cubeData;
        GameObject weaponObject;
        Vector3 targetPosition;
        Cube hitCube = chunks.GetCube(request.Location);
        cubeData = null;
        if (hitCube != null) {
            cubeData = hitCube.GetData();
        }
        weaponObject = WeaponSlots.GetWeaponObject(weaponCell, shooterId);
        if (!IsMissing(weaponObject)) {
            weapon = weaponObject.GetComponentInChildren<BaseWeapon>();
            // Stats are found by the weapon cell's grid key in the shooter's weapon table.
            WeaponStats stats = AmmoService.GetWeapons(shooterId)[weaponCell.GridKey()];
            targetPosition = VoxelMath.GetWorldPosition(body.transform, request.Location, targetType);
            // For example, a hit cell at world position (10, 2, 5) with offset (0, 0.5, 0) gives a
            // hit position of (10, 2.5, 5).
            hitPosition = targetPosition + hitOffset;
            switch (stats.GetCategory()) {
                case WeaponCategory.LaserCannon: {
                    // The vector from the muzzle to the hit position gives the shot direction, and
                    // its length is passed to FireProjectile as the distance.
                    Vector3 laserDirection = hitPosition - weapon.GetWeapon().GetMuzzlePosition();
                    FireInstant(weapon.GetWeapon() as InstantWeaponBehaviour, targetType, body, laserDirection, hitPosition, applyForce, cubeData);
                    break;
                }
                case WeaponCategory.RailGun: {
                    Vector3 railDirection = hitPosition - weapon.GetWeapon().GetMuzzlePosition();
                    FireRailGun(weapon.GetWeapon() as RailGunWeapon, body, railDirection, hitPosition, applyForce, cubeData, targetType);
                    break;
                }
                case WeaponCategory.PlasmaCannon: {
                    FirePlasma(weapon.GetWeapon() as PlasmaCannonController, Vector3.up, hitPosition, targetPosition, cubeData, targetType);
                    break;
                }
                case WeaponCategory.TeslaRam: {
                    Simulation.CubeTeslaRam teslaRam = weaponObject.GetComponentInChildren<Simulation.CubeTeslaRam>();
                    // A player hitting their own slot is skipped. Otherwise hitOffset is used as
                    // the push force, applied only to bodies that are not kinematic.
                    bool isOwnShot = shooterId == request.SlotId && targetType == TargetType.Player;
                    if (!isOwnShot) {
                        _shotListeners.Invoke(teslaRam.GetController(), hitOffset, targetType);
                        if (!body.isKinematic) {
                            PushBody(body, hitOffset, targetPosition);
                        }
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Unlike FireWeapon, the dead check uses targetId unchanged, while the rigidbody comes from
    /// the extra index mapped from it.
    /// </summary>
    public void FireImpactAt(Byte3 hitCell, int targetId, bool isLocal, Byte3 weaponCell, int shooterId, Vector3 hitOffset, bool firstFlag, bool secondFlag, TargetType targetType) {
        BeamHitState hitState;
        GameObject weaponObject;
        int shooterIndex = GridTargeting.Get(TargetType.Player, shooterId);
        bool shooterIsPlayer = CooldownTracker.IsPlayerSlot(shooterIndex);
        if (!shooterIsPlayer && !WeaponRegistry.IsTargetDead(targetType, targetId)) {
            try {
                weaponObject = WeaponSlots.GetWeaponObject(weaponCell, shooterId);
                if (!IsMissing(weaponObject)) {
                    BaseWeapon weapon = weaponObject.GetComponentInChildren<BaseWeapon>();
                    int bodyIndex = GridTargeting.GetExtra(targetType, targetId);
                    Rigidbody body = BodyLookup.GetRigidbody(targetType, bodyIndex);
                    Vector3 cellPosition = VoxelMath.GetWorldPosition(body.transform, hitCell, targetType);
                    Vector3 hitPosition = cellPosition + hitOffset;
                    hitState = new BeamHitState();
                    hitState.stopped = firstFlag;
                    hitState.hitTeamMate = secondFlag;
                    // hitTarget and hitSomething are always true here; only stopped and
                    // hitTeamMate come from the caller.
                    hitState.hitTarget = true;
                    hitState.hitSomething = true;
                    hitState.targetType = targetType;
                    _impactListeners.Invoke(weapon.GetWeapon() as NanoBeamWeapon, hitState, hitPosition);
                }
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }
    }
    /// <summary>
    /// Runs no shooter or target checks and passes the caller's hit state through unchanged.
    /// </summary>
    public void FireNanoBeam(Byte3 weaponCell, int shooterId, BeamHitState hitState, Vector3 hitPosition) {
        try {
            GameObject weaponObject = WeaponSlots.GetWeaponObject(weaponCell, shooterId);
            if (!IsMissing(weaponObject)) {
                Simulation.NanoBeam nanoBeam = weaponObject.GetComponentInChildren<Simulation.NanoBeam>();
                _impactListeners.Invoke(nanoBeam.GetWeapon() as NanoBeamWeapon, hitState, hitPosition);
            }
        } catch (Exception e) {
            Debug.LogException(e);
        }
    }
    private void FireInstant(InstantWeaponBehaviour weapon, TargetType targetType, Rigidbody body, Vector3 direction, Vector3 hitPosition, bool applyForce, CubeData cubeData) {
        weapon.FireProjectile(targetType, true, false, Vector3.up, direction, direction.magnitude, false, false, cubeData);
        // Impact force is applied only when asked for, along the normalized shot direction at the
        // hit position.
        if (applyForce) {
            weapon.ApplyImpactForce(body, direction.normalized, hitPosition);
        }
    }
    private void FireRailGun(RailGunWeapon weapon, Rigidbody body, Vector3 direction, Vector3 hitPosition, bool applyForce, CubeData cubeData, TargetType targetType) {
        weapon.FireShot(true, true, false, Vector3.up, direction, false, false, cubeData, targetType);
        if (applyForce) {
            weapon.ApplyImpactForce(body, direction.normalized, hitPosition);
        }
    }
    private void FirePlasma(PlasmaCannonController weapon, Vector3 normal, Vector3 hitPosition, Vector3 targetPosition, CubeData cubeData, TargetType targetType) {
        weapon.PlayImpactEffects(hitPosition, targetPosition, normal, true, false, cubeData, targetType);
    }
    private bool IsMissing(GameObject weaponObject) {
        return weaponObject == null;
    }
    private void PushBody(Rigidbody body, Vector3 force, Vector3 position) {
        // The command gets the force vector together with its length as a separate value.
        ApplyImpactForceToRigidBodyCommand command = new ApplyImpactForceToRigidBodyCommand(body, force, force.magnitude, position);
        command.Execute();
    }
}
internal sealed class LobbySessionPresenter : SessionPresenterBase {
    public LobbySessionPresenter() {
    }
    [Inject]
    internal TargetAssignments PlayerRoster { private get; set; }
    [Inject]
    internal EventBus Presence { private get; set; }
    /// <summary>
    /// Clients with the same game guid, server address, port and local team compute the same
    /// session id, because the id is the MD5 hash of the first three joined by one resolved string,
    /// followed by that string and the team.
    /// </summary>
    protected override void Initialize() {
        isAnnounced = false;
        Presence.AddStatusListener(OnStatusChanged);
        string hash = StringUtil.CalculateMD5Hash(string.Concat(new object[]{GameTime.GameGuid, StringResolver.ResolveString(85325951), GameTime.ServerAddress, StringResolver.ResolveString(85325951), GameTime.PortNumber}));
        sessionId = hash + StringResolver.ResolveString(85325951) + GameTime.GetLocalTeam().ToString();
        otherPlayers = new List<string>();
    }
    protected override void Activate() {
        // The status listener is removed on activation, so player names are only gathered before
        // this point.
        Presence.RemoveStatusListener(OnStatusChanged);
        FollowPlatoon(OnChatMessage);
    }
    protected override void Deactivate() {
        // The id is cleared before the base class deactivates.
        sessionId = null;
        base.Deactivate();
    }
    protected override string GetStateName() {
        return SessionPresenterBase.SessionStates.InGame.ToString();
    }
    private void OnStatusChanged(CubeViewInfo info) {
        // Only players the roster puts in the player's slot are added, but Announce runs for every
        // status change.
        if (PlayerRoster.IsSameSlotAsPlayer(TargetType.Player, info.PlayerId)) {
            otherPlayers.Add(info.PlayerName);
        }
        Announce(null);
    }
    private void OnChatMessage(ChatMessage message) {
        // A message with no platoon ends the session.
        if (!message.HasPlatoon()) {
            EndSession();
        }
    }
}
