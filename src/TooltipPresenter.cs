/*
 * Watches slot changes from TargetEvents. It subscribes once dependencies are injected and
 * unsubscribes when the framework is destroyed. When the changed layer is a player slot, it starts
 * a coroutine that waits about three seconds of frame time. If any player target in play then
 * shares the player's slot, the coroutine tells visibility listeners the entity is visible and
 * plays the appear sound. OnFrameworkInitialized builds one view and leaves it inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Svelto.Context;
using Svelto.Factories;
using Svelto.IoC;
using UnityEngine;

internal sealed class TooltipPresenter : ComponentBase2, IDependencyReceiver, IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
    public TooltipPresenter() {}

    [Inject]
    internal ButtonService TargetEvents
    {
        private get { return _targetEvents; }
        set { _targetEvents = value; }
    }

    [Inject]
    internal ICommandFactory ObjectFactory
    {
        private get { return _objectFactory; }
        set { _objectFactory = value; }
    }
    [Inject]
    internal ITargetRegistry TargetRegistry
    {
        private get { return _targetRegistry; }
        set { _targetRegistry = value; }
    }
    [Inject]
    internal TargetAssignments TargetChecker
    {
        private get { return _targetChecker; }
        set { _targetChecker = value; }
    }
    [Inject]
    internal IGameObjectFactory ViewFactory
    {
        private get { return _gameObjectFactory; }
        set { _gameObjectFactory = value; }
    }

    public void OnDependenciesInjected()
    {
        TargetEvents.AddSlotChangedListener(___onChangeState);
    }

    public void OnFrameworkInitialized()
    {
        var tmp = ViewFactory.Build(StringResolver.ResolveString(85246447));
        tmp.SetActive(false);
    }

    public void OnFrameworkDestroyed()
    {
        TargetEvents.RemoveSlotChangedListener(___onChangeState);
    }

    public void AddIntBoolListener(Action<int, bool> a)
    {
        _onVisibilityChanged += a;
    }

    public void RemoveIntBoolListener(Action<int, bool> a)
    {
        _onVisibilityChanged -= a;
    }

    void ___onChangeState(int layer, int entityID)
    {
        // Each qualifying change starts its own coroutine, so rapid changes can produce several
        // notifications.
        if (TargetChecker.IsPlayerSlot(layer))
            TaskRunner.Instance.Run(___showAfterDelay(3.0f, entityID), true);
    }

    IEnumerator ___showAfterDelay(float seconds, int targetID)
    {
        // Frame time is subtracted before the test, so the loop ends on the first frame where the
        // total reaches three seconds; at 60 frames per second that is about 180 frames.
        while ((seconds -= Time.deltaTime) > 0.0f)
        {
            yield return null;
        }

        // The check runs after the wait, so it reflects the targets in play at that moment.
        if (___isAvailableLocalPlayerTarget())
            ___sendVisibilityNotification(targetID, true);
    }

    bool ___isAvailableLocalPlayerTarget()
    {
        IList<int> tmpEntities = TargetRegistry.GetTargetsInPlay(TargetType.Player);

        for (int i = 0; i < tmpEntities.Count; i++)
        {
            if (TargetChecker.IsSameSlotAsPlayer(TargetType.Player, tmpEntities[i]))
                return true;
        }

        return false;
    }

    void ___sendVisibilityNotification(int targetID, bool isVisible)
    {
        // With no listeners subscribed, neither the notification nor the sound happens.
        if (_onVisibilityChanged != null)
        {
            _onVisibilityChanged(targetID, isVisible);
            ___playSound(isVisible);
        }
    }

    void ___playSound(bool isVisible)
    {
		if (isVisible)
			Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ToolTipAppear), Fabric.EventAction.PlaySound);
		else
			Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ToolTipDisappear), Fabric.EventAction.PlaySound);
    }

    event Action<int, bool> _onVisibilityChanged;

    ButtonService _targetEvents;
    ICommandFactory _objectFactory;
    ITargetRegistry _targetRegistry;
    TargetAssignments _targetChecker;
    IGameObjectFactory _gameObjectFactory;
}
