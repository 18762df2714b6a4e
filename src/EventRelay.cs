/*
 * Bridges an injected EventBus to three groups of listeners. After injection,
 * OnDependenciesInjected subscribes two private handlers to the bus's status and record events.
 * Those handlers pass the player id, or the id and name, on to the score or name listeners.
 * RequestRange sends its two ints straight to the range listeners without the bus.
 * OnFrameworkDestroyed unsubscribes the same two handlers.
 */
using UnityEngine;
using System;
using Svelto.Context;


class EventRelay : ComponentBase2, IPlayerStatsTracker, IWaitForFrameworkDestruction
{
    /// <summary>
    /// Each trigger starts as an empty delegate, which cannot be removed, so invoking it never
    /// meets null even after every listener is removed.
    /// </summary>
    private Action<int> _onNetworkFlagReceivedTrigger = delegate {};
    private Action<int, string> _onNetworkGunStateReceivedTrigger = delegate {};
    private Action<int, int> _onRangeChangedTrigger = delegate {};
    private EventBus _sveltoCommandsStarterImplementor;

    /// <summary>
    /// Synchronized on an instance method locks on this object, so concurrent add and remove calls
    /// cannot lose each other's delegate updates.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddScoreListener(Action<int> listener)
    {
        _onNetworkFlagReceivedTrigger += listener;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveScoreListener(Action<int> listener)
    {
        _onNetworkFlagReceivedTrigger -= listener;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddNameListener(Action<int, string> listener)
    {
        _onNetworkGunStateReceivedTrigger += listener;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveNameListener(Action<int, string> listener)
    {
        _onNetworkGunStateReceivedTrigger -= listener;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddRangeListener(Action<int, int> listener)
    {
        _onRangeChangedTrigger += listener;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveRangeListener(Action<int, int> listener)
    {
        _onRangeChangedTrigger -= listener;
    }

    [Svelto.IoC.Inject]
    public EventBus Dispatcher
    {
        private get
        {
            return _sveltoCommandsStarterImplementor;
        }
        set
        {
            _sveltoCommandsStarterImplementor = value;
        }
    }

    /// <summary>
    /// Dispatcher has to be injected before this runs; it is dereferenced without a check.
    /// </summary>
    public void OnDependenciesInjected()
    {
        Dispatcher.AddStatusListener(_onNetworkFlagReceived);
        Dispatcher.AddRecordListener(_onNetworkGunStateReceived);
    }

    /// <summary>
    /// Only the PlayerId of the incoming CubeViewInfo reaches the score listeners.
    /// </summary>
    void _onNetworkFlagReceived(CubeViewInfo value)
    {
        _onNetworkFlagReceivedTrigger(value.PlayerId);
    }

    void _onNetworkGunStateReceived(PairChangedEvent value)
    {
        _onNetworkGunStateReceivedTrigger(value.PlayerId, value.Name);
    }

    public void RequestRange(int first, int second)
    {
        _onRangeChangedTrigger(first, second);
    }

    public void OnFrameworkDestroyed()
    {
        // Method-group conversion makes new delegate objects, but delegate removal matches on
        // target and method, so these remove the handlers added above.
        Dispatcher.RemoveStatusListener(_onNetworkFlagReceived);
        Dispatcher.RemoveRecordListener(_onNetworkGunStateReceived);        
    }
}
