/*
 * Handles the spot input for the local player. When the input fires and the throttles allow, it
 * picks the visible enemy closest to the centre of the camera view. It sends that enemy to the
 * network and records it locally. Spotted enemies stay in a list until 15 seconds pass without a
 * refresh, or until a pair-changed or player-destroyed notification removes them. Listeners
 * subscribe to four events: enemy spotted, own spotted marker shown, spotted removed and alert
 * level changed. OnDependenciesInjected must run before Tick or any spotting, because it creates
 * the list and registers the removal listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Fabric;
using Svelto.ES.Legacy;
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class LifeEventSource : ComponentBase2, IAuthorityComponent, IInputComponent, IComponent, ITickable
{
    public LifeEventSource()
    {
        // The negative start times put the failed-spot cooldown and the input throttle already
        // past their limits as soon as real time is above zero. A player-spotted time of -1 means
        // not spotted.
        lastFailedSpotTime = -5f;
        lastSpotInputTime = -0.1f;
        playerSpottedTime = -1f;
        // The shared static no-op handlers start each event, so the events are never null and can
        // be invoked without checks. Removing a subscribed listener still leaves the no-op.
        if (emptyEnemySpotted == null)
        {
            emptyEnemySpotted = IgnoreEnemySpotted;
        }

        onEnemySpotted = emptyEnemySpotted;
        if (emptySpottedMarkerShown == null)
        {
            emptySpottedMarkerShown = IgnoreSpottedMarkerShown;
        }

        onSpottedMarkerShown = emptySpottedMarkerShown;
        if (emptySpottedRemoved == null)
        {
            emptySpottedRemoved = IgnoreSpottedRemoved;
        }

        onSpottedRemoved = emptySpottedRemoved;
        if (emptyAlertLevelChanged == null)
        {
            emptyAlertLevelChanged = IgnoreAlertLevelChanged;
        }

        onAlertLevelChanged = emptyAlertLevelChanged;
    }

    /// <summary>
    /// Synchronized locks on this instance, so concurrent add and remove calls on any of the events
    /// cannot lose an update.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddOnEnemySpotted(Action<int> listener)
    {
        onEnemySpotted = (Action<int>) Delegate.Combine(onEnemySpotted, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveOnEnemySpotted(Action<int> listener)
    {
        onEnemySpotted = (Action<int>) Delegate.Remove(onEnemySpotted, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddOnSpottedMarkerShown(Action<int> listener)
    {
        onSpottedMarkerShown = (Action<int>) Delegate.Combine(onSpottedMarkerShown, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveOnSpottedMarkerShown(Action<int> listener)
    {
        onSpottedMarkerShown = (Action<int>) Delegate.Remove(onSpottedMarkerShown, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddOnSpottedRemoved(Action<int> listener)
    {
        onSpottedRemoved = (Action<int>) Delegate.Combine(onSpottedRemoved, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveOnSpottedRemoved(Action<int> listener)
    {
        onSpottedRemoved = (Action<int>) Delegate.Remove(onSpottedRemoved, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddOnAlertLevelChanged(Action<float> listener)
    {
        onAlertLevelChanged = (Action<float>) Delegate.Combine(onAlertLevelChanged, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveOnAlertLevelChanged(Action<float> listener)
    {
        onAlertLevelChanged = (Action<float>) Delegate.Remove(onAlertLevelChanged, listener);
    }

    [Inject]
    public TargetIndexTable TargetIndexProvider
    {
        private get { return targetIndexTable; }
        set { targetIndexTable = value; }
    }

    [Inject]
    public TargetObjectProvider TargetObjectAccess
    {
        private get { return targetObjectProvider; }
        set { targetObjectProvider = value; }
    }

    [Inject]
    public BodyLookup TargetBodyAccess
    {
        private get { return bodyLookup; }
        set { bodyLookup = value; }
    }

    [Inject]
    public TargetRegistry TargetColliderAccess
    {
        private get { return targetRegistry; }
        set { targetRegistry = value; }
    }

    [Inject]
    public ActionBridge RobotClassAccess
    {
        private get { return actionBridge; }
        set { actionBridge = value; }
    }

    [Inject]
    public TargetAssignments TargetStateAccess
    {
        private get { return targetAssignments; }
        set { targetAssignments = value; }
    }

    [Inject]
    public ITargetRegistry TargetVisibilityAccess
    {
        private get { return targetVisibility; }
        set { targetVisibility = value; }
    }

    [Inject]
    public EventBus SpottedEventAccess
    {
        private get { return eventBus; }
        set { eventBus = value; }
    }

    [Inject]
    public INetworkEventHandler NetworkEventAccess
    {
        private get { return networkEventHandler; }
        set { networkEventHandler = value; }
    }

    [Inject]
    internal ICommandFactory CommandFactoryAccess
    {
        private get { return commandFactory; }
        set { commandFactory = value; }
    }

    [Inject]
    internal ButtonService SpottedNotifierAccess
    {
        private get { return buttonService; }
        set { buttonService = value; }
    }

    private void SpotEnemy(int targetId)
    {
        // The enemy is announced over the network first and then recorded locally as if it had
        // been spotted by someone else.
        var networkPing = new EnemySpottedEvent(targetId);
        NetworkEventAccess.Handle(NetworkEvents.NetworkEvent.EnemySpotted, networkPing);
        MarkSpotted(targetId);
    }

    private void NotifySpottedRemoved(int targetId)
    {
        onSpottedRemoved.Invoke(targetId);
    }

    public void RegisterSpotted(int targetId)
    {
        MarkSpotted(targetId);
    }

    /// <summary>
    /// Removes the spotted entry for the event's PlayerId.
    /// </summary>
    private void RemoveSpotted(PairChangedEvent pairChanged)
    {
        RemoveSpotted(pairChanged.PlayerId);
    }

    private void RemoveSpotted(int targetId)
    {
        // Listeners are told of the removal even when no entry for the id existed.
        spottedEntries.RemoveAll(o => o.id == targetId);
        NotifySpottedRemoved(targetId);
    }

    public void HandleCharacterInput(InputCharacterData inputCharacterData)
    {
        // Slot 11 of the character input must be positive for a spot attempt; otherwise the input
        // is ignored.
        if (!(inputCharacterData.data[11] > 0f))
        {
            return;
        }

        var flag = TargetVisibilityAccess.IsTargetDead(TargetType.Player, TargetStateAccess.GetPlayerSlot());
        var num = TimeSinceSpotInput();
        // A dead player, or input within 0.1 s of the last accepted one, is ignored without
        // updating the input time, so holding the button does not keep pushing the throttle
        // forward.
        if (flag || !(num > 0.1f))
        {
            return;
        }

        lastSpotInputTime = Now();
        // After a failed spot, further attempts are refused for 5 seconds with the denied sound,
        // and the refusal does not restart that cooldown.
        if (!(TimeSinceFailedSpot() > 5f))
        {
            PlayDeniedSound();
            return;
        }

        var num2 = FindSpottableTarget();
        if (num2 == -1)
        {
            // Only a search that found nothing starts the cooldown, and it raises the alert level
            // by passing 5.
            lastFailedSpotTime = Now();
            onAlertLevelChanged.Invoke(5f);
            PlayDeniedSound();
            return;
        }

        SpotEnemy(num2);
    }

    public void OnDependenciesInjected()
    {
        // Creating the list here, instead of in a field initializer, is why Tick and MarkSpotted
        // need this call first.
        spottedEntries = new List<SpottedEntry>();
        SpottedEventAccess.AddRecordListener(RemoveSpotted);
        SpottedNotifierAccess.AddPlayerDestroyedListener(RemoveSpotted);
    }

    public void SetSpottedMarkerView(Simulation.SpottedMarkerView markerView)
    {
        spottedMarkerView = markerView;
    }

    public void Tick(float deltaTime)
    {
        var num = Now();
        // Expired entries are first flagged with id -1 and removed after the loop, so the list is
        // not changed while it is being indexed.
        for (var i = 0; i < spottedEntries.Count; i++)
        {
            var entry = spottedEntries[i];
            if (Elapsed(entry.lastSeenTime, num) > 15f)
            {
                NotifySpottedRemoved(entry.id);
                entry.id = -1;
            }
        }

        spottedEntries.RemoveAll(IsExpired);
        // The player's own spotted state clears 15 seconds after it was set, the same time the
        // marker is shown for.
        if (playerSpottedTime > 0f && Elapsed(playerSpottedTime, num) > 15f)
        {
            playerSpottedTime = -1f;
        }
    }

    private void MarkSpotted(int targetId)
    {
        // When the id is in the same slot as the player but is not the player's own slot, nothing
        // happens. When it is the player's own slot, the spotted marker, sound and marker event
        // fire instead of the enemy path.
        if (TargetStateAccess.IsSameSlotAsPlayer(TargetType.Player, targetId))
        {
            if (!TargetStateAccess.IsPlayerSlot(targetId))
            {
                return;
            }

            spottedMarkerView.Show(15f);
            playerSpottedTime = Now();
            PlayPlayerSpottedSound();
            onSpottedMarkerShown.Invoke(targetId);
            return;
        }

        // The enemy-spotted event fires on every call, but the feedback sound plays only when the
        // target is not yet listed.
        onEnemySpotted.Invoke(targetId);
        var entry = spottedEntries.Find(b => b.id == targetId);
        if (entry == null)
        {
            PlayEnemySpottedFeedback(targetId);
            entry = new SpottedEntry(targetId, Now());
            spottedEntries.Add(entry);
            return;
        }

        // Spotting a listed target again only refreshes its time, which restarts its 15 second
        // expiry.
        entry.lastSeenTime = Now();
    }

    /// <summary>
    /// Returns the available player target whose centre of mass lies nearest the camera's forward
    /// line and can be seen. It returns -1 when no target qualifies.
    /// </summary>
    private int FindSpottableTarget()
    {
        var num = float.MaxValue;
        var result = -1;
        if (cameraTransform == null)
        {
            // The main camera transform is looked up once and cached.
            cameraTransform = Camera.main.transform;
        }

        var position = cameraTransform.position;
        var tankIds = TargetStateAccess.GetAvailableTargets(TargetType.Player);
        foreach (var num2 in tankIds)
        {
            var tankInstanceIdByNetworkId = TargetIndexProvider.GetExtra(TargetType.Player, num2);
            var tankGameObject = TargetObjectAccess.GetTargetObject(TargetType.Player, tankInstanceIdByNetworkId);
            if (tankGameObject == null)
            {
                continue;
            }

            var tankRigidbody = TargetBodyAccess.GetRigidbody(TargetType.Player, tankInstanceIdByNetworkId);
            // Targets farther than a squared distance of 81796 (286 units) from the camera are
            // skipped.
            if ((tankRigidbody.worldCenterOfMass - position).sqrMagnitude > 81796f)
            {
                continue;
            }

            var vector = tankRigidbody.worldCenterOfMass - position;
            var num3 = Vector3.Dot(vector, vector);
            var num4 = Vector3.Dot(vector, cameraTransform.forward);
            // Squared length minus the squared projection on the forward axis gives the squared
            // distance from the target's centre to the camera's view line. A target 10 units out
            // and 6 along the view has 100 - 36 = 64, so it is 8 units off-axis.
            var num5 = num3 - num4 * num4;
            Bounds cubeBounds = TargetColliderAccess.Lookup(TargetType.Player, tankInstanceIdByNetworkId).GetRoot().GetBounds();
            var extents = cubeBounds.extents;
            var sqrMagnitude = extents.sqrMagnitude;
            var num6 = 1f;
            // The allowed off-axis distance widens with range. The scale is 1 up to squared
            // distance 100 and grows linearly to 25 at 81796. Halfway, at squared distance 40948,
            // InverseLerp gives 0.5 and the scale is 13.
            if (num3 > 100f)
            {
                num6 = Mathf.Lerp(1f, 25f, Mathf.InverseLerp(100f, 81796f, num3));
            }

            RaycastHit raycastHit;
            // A target is skipped if it is behind the camera or outside its scaled extents times
            // 1.414. It is also skipped if it is no nearer the view line than the current best, or
            // if the line to its centre hits nothing on the collision mask.
            if (num4 < 0f || num5 >= sqrMagnitude * 1.414f * num6 || !(num5 < num) || !Physics.Linecast(position, tankRigidbody.worldCenterOfMass, out raycastHit, Layers.CollisionMask11))
            {
                continue;
            }

            var gameObject = GameObjectUtility.GetRootObject(raycastHit.collider.transform);
            // A hit on any collider whose root is the target counts as a clear line to the centre.
            if (gameObject == tankGameObject)
            {
                num = num5;
                result = num2;
                continue;
            }

            var transform = tankRigidbody.transform;
            // When the centre is hidden, the corners are tried next. The bounds are taken as local
            // to the rigidbody's transform.
            var array = GetBoundsCorners(cubeBounds);
            foreach (var corner in array)
            {
                var point = transform.TransformPoint(corner);
                var flag = Physics.Linecast(position, point, out raycastHit, Layers.CollisionMask11);
                // This reduces to: something was hit and it was not the target. A corner counts as
                // visible if the line hits nothing or hits the target. The first visible corner
                // accepts the target.
                if (flag && (!flag || !(GameObjectUtility.GetRootObject(raycastHit.collider.transform) == tankGameObject)))
                {
                    continue;
                }

                num = num5;
                result = num2;
                break;
            }
        }

        return result;
    }

    private Vector3[] GetBoundsCorners(Bounds bounds)
    {
        // The eight corners are every sign combination of the extents around the centre.
        var array = new Vector3[8];
        array[0] = bounds.center + bounds.extents;
        array[1] = bounds.center - bounds.extents;
        array[2] = bounds.center + new Vector3(bounds.extents.x, bounds.extents.y, -bounds.extents.z);
        array[3] = bounds.center + new Vector3(-bounds.extents.x, bounds.extents.y, -bounds.extents.z);
        array[4] = bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y, bounds.extents.z);
        array[5] = bounds.center + new Vector3(bounds.extents.x, -bounds.extents.y, bounds.extents.z);
        array[6] = bounds.center + new Vector3(bounds.extents.x, -bounds.extents.y, -bounds.extents.z);
        array[7] = bounds.center + new Vector3(-bounds.extents.x, bounds.extents.y, bounds.extents.z);
        return array;
    }

    private void PlayEnemySpottedFeedback(int targetId)
    {
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85243110), EventAction.PlaySound);
        // The robot class is resolved from the target's name, and a class-specific audio event is
        // played through an AudioEventCommand after the generic spotted sound.
        CommandFactoryAccess.Build<AudioEventCommand>().Inject(GetRobotClassAudioEvent(GameTime.GetRobotClass(RobotClassAccess.GetName(targetId)))).Execute();
    }

    private void PlayPlayerSpottedSound()
    {
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85243069), EventAction.PlaySound);
    }

    private void PlayDeniedSound()
    {
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85247115), EventAction.PlaySound);
    }

    private string GetRobotClassAudioEvent(RobotClass robotClass)
    {
        switch (robotClass)
        {
            case RobotClass.unknown:
                // The unknown class resolves the same string id as the player-spotted sound.
                return StringResolver.ResolveString(85243069);
            case RobotClass.Gunbed:
                return StringResolver.ResolveString(85243733);
            case RobotClass.Scout:
                return StringResolver.ResolveString(85243760);
            case RobotClass.ScoutWalker:
                return StringResolver.ResolveString(85243679);
            case RobotClass.ScoutCruiser:
                return StringResolver.ResolveString(85243711);
            case RobotClass.ScoutDrone:
                return StringResolver.ResolveString(85243868);
            case RobotClass.ScoutFlier:
                return StringResolver.ResolveString(85243903);
            case RobotClass.ScoutHover:
                return StringResolver.ResolveString(85243806);
            case RobotClass.ScoutTank:
                return StringResolver.ResolveString(85243833);
            case RobotClass.SMGDrone:
                return StringResolver.ResolveString(85243483);
            case RobotClass.Interceptor:
                return StringResolver.ResolveString(85243514);
            case RobotClass.SMGHover:
                return StringResolver.ResolveString(85243419);
            case RobotClass.SMGCruiser:
                return StringResolver.ResolveString(85243450);
            case RobotClass.SMGTank:
                return StringResolver.ResolveString(85243611);
            case RobotClass.SMGWalker:
                return StringResolver.ResolveString(85243589);
            case RobotClass.PlasmaDrone:
                return StringResolver.ResolveString(85243621);
            case RobotClass.PlasmaBomber:
                return StringResolver.ResolveString(85243524);
            case RobotClass.PlasmaHover:
                return StringResolver.ResolveString(85243559);
            case RobotClass.PlasmaCruiser:
                return StringResolver.ResolveString(85242182);
            case RobotClass.PlasmaTank:
                return StringResolver.ResolveString(85242215);
            case RobotClass.PlasmaWalker:
                return StringResolver.ResolveString(85242113);
            case RobotClass.RailDrone:
                return StringResolver.ResolveString(85242145);
            case RobotClass.RailFlier:
                return StringResolver.ResolveString(85242304);
            case RobotClass.RailHover:
                return StringResolver.ResolveString(85242339);
            case RobotClass.RailCruiser:
                return StringResolver.ResolveString(85242242);
            case RobotClass.RailTank:
                return StringResolver.ResolveString(85242275);
            case RobotClass.RailWalker:
                return StringResolver.ResolveString(85241933);
            case RobotClass.NanoDrone:
                return StringResolver.ResolveString(85241965);
            case RobotClass.NanoFlier:
                return StringResolver.ResolveString(85241868);
            case RobotClass.NanoHover:
                return StringResolver.ResolveString(85241903);
            case RobotClass.NanoCruiser:
                return StringResolver.ResolveString(85242062);
            case RobotClass.NanoTank:
                return StringResolver.ResolveString(85242095);
            case RobotClass.NanoWalker:
                return StringResolver.ResolveString(85241993);
            case RobotClass.TeslaDrone:
                return StringResolver.ResolveString(85242025);
            case RobotClass.TeslaFlier:
                return StringResolver.ResolveString(85242696);
            case RobotClass.TeslaHover:
                return StringResolver.ResolveString(85242731);
            case RobotClass.TeslaCruiser:
                return StringResolver.ResolveString(85242634);
            case RobotClass.TeslaTank:
                return StringResolver.ResolveString(85242667);
            case RobotClass.TeslaWalker:
                return StringResolver.ResolveString(85242837);
            case RobotClass.ScoutRotor:
                return StringResolver.ResolveString(85242869);
            case RobotClass.SMGRotor:
                return StringResolver.ResolveString(85242773);
            case RobotClass.PlasmaRotor:
                return StringResolver.ResolveString(85242805);
            case RobotClass.RailRotor:
                return StringResolver.ResolveString(85242453);
            case RobotClass.NanoRotor:
                return StringResolver.ResolveString(85242485);
            case RobotClass.TeslaRotor:
                return StringResolver.ResolveString(85242389);
            case RobotClass.MegabotFlier:
            case RobotClass.MegabotGround:
                return StringResolver.ResolveString(85242421);
        }

        // Classes without a case fall back to the same string id as Gunbed.
        return StringResolver.ResolveString(85243733);
    }

    private float Elapsed(float from, float to)
    {
        return to - from;
    }

    private float TimeSinceFailedSpot()
    {
        return Elapsed(lastFailedSpotTime, Now());
    }

    private float TimeSinceSpotInput()
    {
        return Elapsed(lastSpotInputTime, Now());
    }

    private float Now()
    {
        // Unscaled real time since startup, so all cooldowns and expiries ignore the game's time
        // scale and pauses.
        return Time.realtimeSinceStartup;
    }

    private static void IgnoreEnemySpotted(int targetId)
    {
    }

    private static void IgnoreSpottedMarkerShown(int targetId)
    {
    }

    private static void IgnoreSpottedRemoved(int targetId)
    {
    }

    private static void IgnoreAlertLevelChanged(float level)
    {
    }

    private static bool IsExpired(SpottedEntry entry)
    {
        // An id of -1 is the marker Tick sets on entries that timed out.
        return entry.id == -1;
    }

    /// <summary>
    /// One entry per spotted enemy id; MarkSpotted never adds a second entry for an id already
    /// present.
    /// </summary>
    private List<SpottedEntry> spottedEntries;
    private float lastFailedSpotTime;
    private float lastSpotInputTime;
    private Action<int> onEnemySpotted;
    private Action<int> onSpottedMarkerShown;
    private Action<int> onSpottedRemoved;
    private Action<float> onAlertLevelChanged;
    private TargetIndexTable targetIndexTable;
    private Transform cameraTransform;
    private Simulation.SpottedMarkerView spottedMarkerView;
    private float playerSpottedTime;
    private TargetObjectProvider targetObjectProvider;
    private BodyLookup bodyLookup;
    private TargetRegistry targetRegistry;
    private ActionBridge actionBridge;
    private TargetAssignments targetAssignments;
    private ITargetRegistry targetVisibility;
    private EventBus eventBus;
    private INetworkEventHandler networkEventHandler;
    private ICommandFactory commandFactory;
    private ButtonService buttonService;
    /// <summary>
    /// Shared no-op handlers, created once by the first instance and reused as the base of every
    /// instance's events.
    /// </summary>
    private static Action<int> emptyEnemySpotted;
    private static Action<int> emptySpottedMarkerShown;
    private static Action<int> emptySpottedRemoved;
    private static Action<float> emptyAlertLevelChanged;

    /// <summary>
    /// A mutable record of a spotted id and when it was last refreshed. Tick sets id to -1 to mark
    /// it for removal.
    /// </summary>
    private sealed class SpottedEntry
    {
        public SpottedEntry(int id, float lastSeenTime)
        {
            this.id = id;
            this.lastSeenTime = lastSeenTime;
        }

        public int id;
        public float lastSeenTime;
    }
}
