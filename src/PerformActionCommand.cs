/*
 * Runs a player action as a command, with Inject called first with the ActionData. It does nothing
 * unless the action's machine is in the index table. Otherwise it clears the primary timed effect
 * and calculates the targets. It then processes those targets to decide whether the machine is
 * destroyed, and fires the weapon with that result.
 */
using System.Collections.Generic;
using Svelto.Command;
using Svelto.IoC;

internal sealed class PerformActionCommand : ICommand, IInjectableCommand
{
    private ActionData _actionData;

    [Inject]
    public MachineDestructionEffects TargetSelector { private get; set; }

    [Inject]
    public ItemCalculator PathQuery { private get; set; }

    [Inject]
    public WeaponFireDispatcher ActionExecutor { private get; set; }

    [Inject]
    public TimedEffectScheduler ActionStateStore { private get; set; }

    [Inject]
    public TargetIndexTable CooldownChecker { private get; set; }

    public ICommand Inject(object dependency)
    {
        _actionData = dependency as ActionData;
        return this;
    }

    public void Execute()
    {
        if (!CooldownChecker.Contains(TargetType.Player, _actionData.machineId))
            return;

        ActionStateStore.RemovePrimaryEffect(_actionData, TargetType.Player);
        Dictionary<int, TargetRecord> targets = PathQuery.CalculateTargets(TargetType.Player, _actionData.GetActionType(), _actionData.machineId, _actionData.hitResults);
        bool isDestroyed = TargetSelector.ProcessTargets(targets, _actionData.machineId, _actionData.cubePosition, TargetType.Player);
        // Only the first hit result is passed on, so hitResults must hold at least one entry.
        ActionExecutor.FireWeapon(TargetType.Player, _actionData.hitResults[0], isDestroyed, _actionData.cubePosition, _actionData.machineId, _actionData.hitPoint);
    }
}
