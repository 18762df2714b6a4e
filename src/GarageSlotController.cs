/*
 * Relays reward badge state for the current garage slot to subscribed callbacks and marks a slot
 * finished. After injection it listens to the garage service for slot dependency updates and
 * raises the ready or unavailable callbacks.
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.IoC;

internal sealed class GarageSlotController : ComponentBase2 {
    /// <summary>
    /// Each starts as an empty delegate, so invoking it needs no null check even without
    /// subscribers.
    /// </summary>
    private Action _onFinished          = delegate { };
    private Action _onRewardUnavailable = delegate { };
    private Action _onRewardReady       = delegate { };

    private GarageController _garageService;

    /// <summary>
    /// Synchronized locks the instance, so handler adds and removes from several threads don't
    /// interleave.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddOnFinished(Action action) {
        _onFinished += action;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveOnFinished(Action action) {
        _onFinished -= action;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddOnRewardUnavailable(Action action) {
        _onRewardUnavailable += action;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveOnRewardUnavailable(Action action) {
        _onRewardUnavailable -= action;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddOnRewardReady(Action action) {
        _onRewardReady += action;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveOnRewardReady(Action action) {
        _onRewardReady -= action;
    }

    [Inject]
    internal GarageController GarageService {
        private get { return _garageService; }
        set { _garageService = value; }
    }
 
    public void OnDependenciesInjected() {
        GarageService.AddOnCubeDataForCurrentGarageSlot(_OnBadgeCheck);
    }
 
    void _OnBadgeCheck(GarageSlotDependency dependency) {
        if(!dependency.canBeRewarded)
            _onRewardUnavailable();
        else
            _onRewardReady();
    }

    public void FinishSlot() {
        // Clears the rewardable flag on the service before notifying finish listeners.
        GarageService.SetCurrentCubeSlotCanBeRewarded(false);
        _onFinished();
    }
}
