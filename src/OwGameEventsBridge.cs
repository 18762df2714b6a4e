/*
 * Loads the player's robot inventory once the framework is up, sizes ten item-slot counts from it,
 * and hands the inventory to data-ready listeners. It also closes a native events handle at most
 * once, either through the runner's listener or when the world switches, and then calls the close
 * callbacks. The injected properties must be set before OnDependenciesInjected, which wires both
 * close paths. OnFrameworkInitialized starts the inventory request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using OWGameEvents;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed partial class OwGameEventsBridge : ComponentBase2, IWaitForFrameworkInitialization
{
    public IntPtr NativeHandle = IntPtr.Zero;

    /// <summary>
    /// Configuration strings are resolved once, when the component is constructed.
    /// </summary>
    public string ConfigText01 = StringResolver.ResolveString(85272097);

    public string ConfigText02 = StringResolver.ResolveString(85323719);

    public string ConfigText03 = StringResolver.ResolveString(85272278);

    public string ConfigText04 = StringResolver.ResolveString(85272258);

    public uint MaxEntries = 20;

    public uint RetryCount = 3;

    public uint TimeoutSeconds = 6;

    public string ConfigText05 = StringResolver.ResolveString(85272317);

    public string ConfigText06 = StringResolver.ResolveString(85272217);

    public string ConfigText07 = StringResolver.ResolveString(85272198);

    public string ConfigText08 = StringResolver.ResolveString(85272236);

    public string ConfigText09 = StringResolver.ResolveString(85270856);

    public string ConfigText10 = StringResolver.ResolveString(85270890);

    /// <summary>
    /// ItemSlotsA to ItemSlotsJ stay zero until the inventory answer sets them.
    /// </summary>
    public uint ItemSlotsA;

    public uint ItemSlotsB;

    public uint ItemSlotsC;

    public uint ItemSlotsD;

    public uint ItemSlotsE;

    public string ConfigText11 = StringResolver.ResolveString(85270807);

    public string ConfigText12 = StringResolver.ResolveString(85270838);

    public string ConfigText13 = StringResolver.ResolveString(85270994);

    public string ConfigText14 = StringResolver.ResolveString(85271039);

    public string ConfigText15 = StringResolver.ResolveString(85270942);

    public string ConfigText16 = StringResolver.ResolveString(85270975);

    public uint ItemSlotsF;

    public uint ItemSlotsG;

    public uint ItemSlotsH;

    public uint ItemSlotsI;

    public uint ItemSlotsJ;

    public string ConfigText17 = StringResolver.ResolveString(85270623);

    public string[] ConfigLines;

    public uint PageSize = 80;

    public string ConfigText18 = StringResolver.ResolveString(85270605);

    public string ConfigText19 = StringResolver.ResolveString(85270652);

    public string ConfigText20 = StringResolver.ResolveString(85270639);

    public uint BatchSize = 6;

    public uint QueueLimit = 20;

    ReadOnlyDictionary<string, RobotSaveData> _assetMap;

    /// <summary>
    /// Set after the native close, so neither close path closes the handle twice.
    /// </summary>
    bool isdisable;

    /// <summary>
    /// Both delegates start as empty lambdas, so they can be invoked without a null check even when
    /// no callback has been added.
    /// </summary>
    Action OnDisable = () => { };

    Action<ReadOnlyDictionary<string, RobotSaveData>> OnEnableProxy = (data) => { };

    IDispatchWorldSwitching worldSwitching;

    IServiceRequestFactory serviceRequests;

    BattleStatsServices catalog;

    DeferredRunner runner;

    TargetAssignments targets;

    QuitGuard world;

    /// <summary>
    /// Synchronized methods lock on this instance, so adding and removing callbacks are serialized
    /// against each other.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCloseCallback(Action ouo)
    {
        OnDisable += ouo;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCloseCallback(Action ouo)
    {
        OnDisable -= ouo;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    void AddDataReadyCallback(Action<ReadOnlyDictionary<string, RobotSaveData>> ouo)
    {
        OnEnableProxy += ouo;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    void RemoveDataReadyCallback(Action<ReadOnlyDictionary<string, RobotSaveData>> ouo)
    {
        OnEnableProxy -= ouo;
    }

    [Inject]
    internal IDispatchWorldSwitching WorldSwitching
    {
        private get
        {
            return worldSwitching;
        }
        set
        {
            worldSwitching = value;
        }
    }

    [Inject]
    public IServiceRequestFactory ServiceRequests
    {
        private get
        {
            return serviceRequests;
        }
        set
        {
            serviceRequests = value;
        }
    }

    [Inject]
    public BattleStatsServices Catalog
    {
        private get
        {
            return catalog;
        }
        set
        {
            catalog = value;
        }
    }

    [Inject]
    DeferredRunner Runner
    {
        get
        {
            return runner;
        }
        set
        {
            runner = value;
        }
    }

    [Inject]
    TargetAssignments Targets
    {
        get
        {
            return targets;
        }
        set
        {
            targets = value;
        }
    }

    [Inject]
    internal QuitGuard World
    {
        get
        {
            return world;
        }
        set
        {
            world = value;
        }
    }

    public void OnDependenciesInjected()
    {
        // The listener closes the handle only when it is non-zero and not yet closed, then runs
        // the close callbacks and marks the bridge closed.
        Runner.AddListener(() =>
        {
            if (NativeHandle != IntPtr.Zero && !isdisable)
            {
                OwGameEventsDllWrapper.owgame_events_close(NativeHandle);
                OnDisable();
                isdisable = true;
            }
        });
        // Calling the iterator method only creates the enumerator; its close logic runs when that
        // enumerator is first advanced.
        WorldSwitching.OnWorldIsSwitching.Add(CloseOnWorldSwitch());
    }

    public void OnFrameworkInitialized()
    {
        // The cast requires the injected BattleStatsServices to implement IServiceRequestFactory,
        // or it throws InvalidCastException.
        InventoryRequest req = ((IServiceRequestFactory)Catalog).Create<InventoryRequest>();

        req.SetAnswer(new ServiceAnswer<ReadOnlyDictionary<string, RobotSaveData>>((p) =>
        {
            ICollection<RobotSaveData> values = p.Values;

            _assetMap = p;

            // Each slot count is twenty per robot: three robots give 60 in every slot.
            ItemSlotsA = (uint)(values.Count * 20);

            ItemSlotsB = (uint)(values.Count * 20);

            ItemSlotsC = (uint)(values.Count * 20);

            ItemSlotsD = (uint)(values.Count * 20);

            ItemSlotsE = (uint)(values.Count * 20);

            ItemSlotsF = (uint)(values.Count * 20);

            ItemSlotsG = (uint)(values.Count * 20);

            ItemSlotsH = (uint)(values.Count * 20);

            ItemSlotsI = (uint)(values.Count * 20);

            ItemSlotsJ = (uint)(values.Count * 20);

            // Listeners run only on success; on failure OnRequestFailed shows the standard error
            // window instead.
            NotifyDataReady();
        }, OnRequestFailed));

        req.Execute();
    }

    IEnumerator CloseOnWorldSwitch()
    {
        if (NativeHandle != IntPtr.Zero && !isdisable)
        {
            OwGameEventsDllWrapper.owgame_events_close(NativeHandle);
            OnDisable();
            isdisable = true;
        }

        yield break;
    }

    public void WhenDataReady(Action<ReadOnlyDictionary<string, RobotSaveData>> action)
    {
        // A non-zero native handle, not the loaded map, decides between calling the action at once
        // with the stored map and queueing it for NotifyDataReady.
        if (NativeHandle != IntPtr.Zero)
        {
            action(_assetMap);
            return;
        }

        OnEnableProxy += action;
    }

    void NotifyDataReady()
    {
        // Calls every queued action with the map just stored.
        OnEnableProxy(_assetMap);
    }

    void OnRequestFailed(ServiceBehaviour behaviour)
    {
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }
}
