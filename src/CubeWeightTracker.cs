/*
 * Sums a per-cube cost over each finished turn sequence and hands the rounded-up total to every
 * registered callback. Once dependencies are injected, Player_TurnDone is registered with the
 * injected ButtonService, and it is removed again when the framework is destroyed. For qualifying
 * turns, GetInstructionsCount totals WeightCalculator.GetCatapultCost over the cube list and the
 * result is passed on as an int.
 */
using System;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;

class CubeWeightTracker : ComponentBase2, IWaitForFrameworkDestruction
{
    ButtonService entityRegistry;
    TargetAssignments cubeStore;
    CubePowerTable weightCalculator;
    /// <summary>
    /// Starting from an empty delegate lets onWeightComputed be invoked without a null check even
    /// before any callback is added.
    /// </summary>
    Action<int> onWeightComputed = delegate(int weight)
    {
    };

    /// <summary>
    /// Synchronized locks the instance, so concurrent add and remove calls cannot lose an update to
    /// the multicast delegate.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddCallback(Action<int> callback)
    {
        onWeightComputed += callback;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveCallback(Action<int> callback)
    {
        onWeightComputed -= callback;
    }

    [Inject]
    internal ButtonService EntityRegistry
    {
        private get { return entityRegistry; }
        set { entityRegistry = value; }
    }

    [Inject]
    internal TargetAssignments CubeStore
    {
        private get { return cubeStore; }
        set { cubeStore = value; }
    }

    [Inject]
    internal CubePowerTable WeightCalculator
    {
        private get { return weightCalculator; }
        set { weightCalculator = value; }
    }

    public void OnDependenciesInjected()
    {
        EntityRegistry.AddLast(Player_TurnDone);
    }

    public void OnFrameworkDestroyed()
    {
        EntityRegistry.Remove(Player_TurnDone);
    }

    void Player_TurnDone(int currentTurn, int sequenceId, FasterList<CubeData> tickablesInSequence, bool isInterrupting)
    {
        // Only a turn on a player slot whose sequence id is not the player's own slot produces a
        // weight.
        if (CubeStore.IsPlayerSlot(currentTurn) && !CubeStore.IsSameSlotAsPlayer(TargetType.Player, sequenceId))
        {
            uint count = GetInstructionsCount(tickablesInSequence);

            onWeightComputed((int)count);
        }
    }

    uint GetInstructionsCount(FasterList<CubeData> tickablesInSequence)
    {
        // A float accumulator keeps fractional costs: 0.4 + 0.4 + 0.3 gives 1.1, which
        // Math.Ceiling turns into 2. An empty list gives 0.
        float instructionsCount = 0;
        for (int i = 0; i < tickablesInSequence.Count; i++)
        {
            CubeData tickedEntity = tickablesInSequence[i];
            instructionsCount += WeightCalculator.GetCatapultCost(tickedEntity.GetReference().cubeType);
        }
        return (uint)Math.Ceiling(instructionsCount);
    }
}
