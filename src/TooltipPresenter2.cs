/*
 * Switches a ping on or off for an ID by notifying subscribers of the int-bool event and playing
 * the matching appear or disappear sound. An item change for the player's slot clears the ping at
 * once. A slot change or a ping request starts a coroutine that waits about three seconds before
 * setting the ping. After the wait, an ID not selected in LevelState is replaced by the player's
 * slot. Listeners are attached on injection and detached on framework destruction, and
 * initialization builds one object and leaves it inactive.
 */
using System;
using System.Collections.Generic;
using Fabric;
using Svelto.Context;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.Tasks;

internal class TooltipPresenter2 : ComponentBase2, IDependencyReceiver, IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
    private System.Action<int, bool> OnPingChange;
    private ButtonService _visibilityCache;
    private EventBus _eventBus;
    private ITargetRegistry _cubeRegistry;
    private TargetAssignments _playerRoster;
    private IGameObjectFactory _gameObjectFactory;
    private KeyedFlagRegistry _levelState;

    [Svelto.IoC.Inject]
    internal ButtonService VisibilityCache
    {
        private get { return _visibilityCache; }
        set { _visibilityCache = value; }
    }

    [Svelto.IoC.Inject]
    internal EventBus EventBus
    {
        private get { return _eventBus; }
        set { _eventBus = value; }
    }

    [Svelto.IoC.Inject]
    internal ITargetRegistry CubeRegistry
    {
        private get { return _cubeRegistry; }
        set { _cubeRegistry = value; }
    }

    [Svelto.IoC.Inject]
    internal TargetAssignments PlayerRoster
    {
        private get { return _playerRoster; }
        set { _playerRoster = value; }
    }

    [Svelto.IoC.Inject]
    internal IGameObjectFactory GameObjectFactory
    {
        private get { return _gameObjectFactory; }
        set { _gameObjectFactory = value; }
    }

    [Svelto.IoC.Inject]
    internal KeyedFlagRegistry LevelState
    {
        private get { return _levelState; }
        set { _levelState = value; }
    }

    public void OnDependenciesInjected()
    {
        VisibilityCache.AddSlotChangedListener(OnSlotChanged);
        EventBus.AddItemListener(OnItemChanged);
        VisibilityCache.AddPingListener(DelayedPing);
    }

    public virtual void OnFrameworkInitialized()
    {
        var ping = GameObjectFactory.Build(StringResolver.ResolveString(85243134));
        ping.SetActive(false);
    }

    private void OnItemChanged(CubeViewInfo info)
    {
        // Clears the ping (state false) under the changed item's player ID, only when that ID is
        // the player's slot.
        if (PlayerRoster.IsPlayerSlot(info.PlayerId))
        {
            PingCube(info.PlayerId, false);
        }
    }

    private void DelayedPing()
    {
        // The slot is read when the request arrives, not after the delay.
        TaskRunner.Instance.Run(DelayPing(3f, PlayerRoster.GetPlayerSlot()), true);
    }

    public void OnFrameworkDestroyed()
    {
        VisibilityCache.RemoveSlotChangedListener(OnSlotChanged);
        EventBus.RemoveItemListener(OnItemChanged);
        VisibilityCache.RemovePingListener(DelayedPing);
    }

    public void AddIntBoolListener(Action<int, bool> value)
    {
        OnPingChange += value;
    }

    public void RemoveIntBoolListener(Action<int, bool> value)
    {
        OnPingChange -= value;
    }

    private void OnSlotChanged(int slot, int buildingId)
    {
        if (PlayerRoster.IsPlayerSlot(slot))
        {
            // Each qualifying slot change starts its own delayed ping. Earlier ones are not
            // cancelled, so rapid changes ping several times.
            TaskRunner.Instance.Run(DelayPing(3f, buildingId), true);
        }
    }

    private System.Collections.IEnumerator DelayPing(float time, int buildingId)
    {
        float timer = time;
        // Subtracts each frame's delta before testing. With 3 seconds at 60 frames per second the
        // loop yields about 180 times, and a time of 0 or less skips the wait.
        while ((timer -= UnityEngine.Time.deltaTime) > 0)
        {
            yield return null;
        }

        if (!LevelState.IsSelected(buildingId))
        {
            buildingId = PlayerRoster.GetPlayerSlot();
        }
        PingCube(buildingId, true);
    }

    private bool PlayerCubeIsOrphan()
    {
        // Returns true as soon as any player-type target in play shares the player's slot, and
        // false when none does or the list is empty.
        IList<int> ownersInOrder = CubeRegistry.GetTargetsInPlay(TargetType.Player);
        for (int i = 0; i < ownersInOrder.Count; i++)
        {
            if (PlayerRoster.IsSameSlotAsPlayer(TargetType.Player, ownersInOrder[i]))
            {
                return true;
            }
        }
        return false;
    }

    private void PingCube(int buildingId, bool state)
    {
        // With no subscribers, neither the event nor the sound fires.
        if (OnPingChange != null)
        {
            OnPingChange(buildingId, state);
            PlayPingMarker(state);
        }
    }

    private void PlayPingMarker(bool state)
    {
        if (state)
        {
            Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ToolTipAppear), Fabric.EventAction.PlaySound);
        }
        else
        {
            Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ToolTipDisappear), Fabric.EventAction.PlaySound);
        }
    }
}
