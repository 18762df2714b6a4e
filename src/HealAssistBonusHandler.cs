/*
 * Grants a healing-assist bonus once per healer. The bonus applies when a healer adds points to
 * the Player-type target in the player slot and that target's progress ratio has reached 1. It
 * then registers a HealingAssist spawn slot and sends a bonus request network event. The tracker
 * listeners are attached after injection and detached on framework destruction. OnMaxChanged
 * creates a state for each id that is not the player slot, and OnPointsChanged reads and marks
 * that state.
 */
using Mothership;
using Svelto.Context;
using Svelto.IoC;
using System.Collections.Generic;

internal sealed class HealAssistBonusHandler : ComponentBase2, IWaitForFrameworkDestruction
{
    /// <summary>
    /// Per-healer flags. Within this class only Requested is read or set outside Reset, and Reset
    /// clears all three.
    /// </summary>
    private sealed class AssistState
    {
        public int Count;

        public bool Warned;

        public bool Requested;

        public AssistState()
        {
        }

        public void Reset()
        {
            Count = 0;
            Warned = false;
            Requested = false;
        }
    }

    private TargetAssignments registry;

    private INetworkEventHandler eventDispatcher;

    private TargetProgressTracker scheduler;

    private ICommandFactory factory;

    private Dictionary<int, AssistState> assistStates = new Dictionary<int, AssistState>();

    [Inject]
    internal TargetAssignments Registry
    {
        get
        {
            return registry;
        }
        private set
        {
            registry = value;
        }
    }

    [Inject]
    internal INetworkEventHandler EventDispatcher
    {
        private get
        {
            return eventDispatcher;
        }
        set
        {
            eventDispatcher = value;
        }
    }

    [Inject]
    internal TargetProgressTracker Scheduler
    {
        private get
        {
            return scheduler;
        }
        set
        {
            scheduler = value;
        }
    }

    [Inject]
    public ICommandFactory Factory
    {
        private get
        {
            return factory;
        }
        set
        {
            factory = value;
        }
    }

    public void OnDependenciesInjected()
    {
        Scheduler.AddMaxChangedListener(OnMaxChanged);
        Scheduler.AddPointsChangedListener(OnPointsChanged);
    }

    public void OnFrameworkDestroyed()
    {
        Scheduler.RemoveMaxChangedListener(OnMaxChanged);
        Scheduler.RemovePointsChangedListener(OnPointsChanged);
    }

    /// <summary>
    /// Resets each state in place rather than removing it, so ids already added by OnMaxChanged
    /// stay in the dictionary and can earn the bonus again.
    /// </summary>
    public void ResetAssistStates()
    {
        foreach (KeyValuePair<int, AssistState> item in assistStates)
        {
            item.Value.Reset();
        }
    }

    private void OnMaxChanged(int playerId, int value)
    {
        if (!Registry.IsPlayerSlot(playerId) && !assistStates.ContainsKey(playerId))
        {
            assistStates[playerId] = new AssistState();
        }
    }

    private void OnPointsChanged(int healerId, int targetId, int points, TargetType targetType)
    {
        // Every condition must hold: positive points, a Player-type target in the player slot, a
        // ratio of at least 1, and no earlier request from this healer.
        if (points > 0 && Registry.IsPlayerSlot(targetId) && targetType == TargetType.Player && Scheduler.GetProgressRatio(targetId) >= 1f && !assistStates[healerId].Requested)
        {
            // Requested is set before the command and the event, so repeated heals before the next
            // reset add no second bonus.
            assistStates[healerId].Requested = true;
            Factory.Build<RegisterSpawnSlotCommand>(new SpawnSlot(healerId, Registry.GetPlayerSlot(), 1u, ModifierType.HealingAssist)).Execute();
            EventDispatcher.Handle(NetworkEvents.NetworkEvent.HeallingAssistBonusRequest, new PlayerIdMessage(healerId));
        }
    }
}
