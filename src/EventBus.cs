/*
 * A hub of seven typed notification channels: subscribers add and remove handlers per channel, and
 * each Raise method invokes every handler on its channel in the order they were added.
 * Subscription changes are synchronized on the instance, while raising takes no lock. The three
 * injected services are read only when the record-added event is built.
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.IoC;

internal sealed class EventBus
{
    /// <summary>
    /// Each channel starts with a private no-op handler that no caller can remove, so the field
    /// never becomes null and raising with no subscribers does nothing instead of throwing.
    /// </summary>
    private Action<CubeViewInfo> _onStatusChanged = delegate { };
    private Action<PairChangedEvent> _onRecordAdded = delegate { };
    private Action<CubeViewInfo> _onItemChanged = delegate { };
    private Action<int, int> _onCountChanged = delegate { };
    private Action<int> _onLevelChanged = delegate { };
    private Action<TargetInfo> _onBlockPlaced = delegate { };
    private Action<TargetInfo> _onBlockRemoved = delegate { };

    private ITargetRegistry _profile;
    private CameraProbe _inventory;
    private TargetObjectProvider _config;

    /// <summary>
    /// MethodImplOptions.Synchronized locks this instance for the call, so concurrent adds and
    /// removes cannot lose each other's read-modify-write of the delegate field. Every Add and
    /// Remove below carries it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddStatusListener(Action<CubeViewInfo> listener)
    {
        _onStatusChanged += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveStatusListener(Action<CubeViewInfo> listener)
    {
        // Removing a handler that was never added leaves the channel unchanged. If a handler was
        // added twice, one removal takes out only its last occurrence.
        _onStatusChanged -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddRecordListener(Action<PairChangedEvent> listener)
    {
        _onRecordAdded += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveRecordListener(Action<PairChangedEvent> listener)
    {
        _onRecordAdded -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddItemListener(Action<CubeViewInfo> listener)
    {
        _onItemChanged += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveItemListener(Action<CubeViewInfo> listener)
    {
        _onItemChanged -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCountListener(Action<int, int> listener)
    {
        _onCountChanged += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCountListener(Action<int, int> listener)
    {
        _onCountChanged -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddLevelListener(Action<int> listener)
    {
        _onLevelChanged += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveLevelListener(Action<int> listener)
    {
        _onLevelChanged -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddBlockPlacedListener(Action<TargetInfo> listener)
    {
        _onBlockPlaced += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveBlockPlacedListener(Action<TargetInfo> listener)
    {
        _onBlockPlaced -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddBlockRemovedListener(Action<TargetInfo> listener)
    {
        _onBlockRemoved += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveBlockRemovedListener(Action<TargetInfo> listener)
    {
        _onBlockRemoved -= listener;
    }

    [Inject]
    public ITargetRegistry Profile
    {
        private get { return _profile; }
        set { _profile = value; }
    }

    [Inject]
    public CameraProbe Inventory
    {
        private get { return _inventory; }
        set { _inventory = value; }
    }

    [Inject]
    public TargetObjectProvider Config
    {
        private get { return _config; }
        set { _config = value; }
    }

    public void RaiseStatusChanged(CubeViewInfo info)
    {
        // Invokes the delegate the field holds at that moment. An exception from one handler stops
        // the handlers after it.
        _onStatusChanged(info);
    }

    public void RaiseRecordAdded(int id, string value)
    {
        // Each raise builds a new PairChangedEvent carrying Config, Inventory and Profile. These
        // are null if injection has not happened yet.
        _onRecordAdded(new PairChangedEvent(id, value, Config, Inventory, Profile));
    }

    public void RaiseItemChanged(CubeViewInfo info)
    {
        _onItemChanged(info);
    }

    internal void RaiseCountChanged(int first, int second)
    {
        _onCountChanged(first, second);
    }

    internal void RaiseBlockPlaced(TargetInfo target)
    {
        _onBlockPlaced(target);
    }

    internal void RaiseBlockRemoved(TargetInfo target)
    {
        _onBlockRemoved(target);
    }

    internal void RaiseLevelChanged(int level)
    {
        _onLevelChanged(level);
    }
}
