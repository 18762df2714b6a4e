/*
 * Runs one attack against a team base for the machine named in the injected ActionData. The IoC
 * container sets the five collaborators through the [Inject] setters, and Inject supplies the
 * action data. Execute then calls the collaborators in turn, but stops early unless the machine is
 * registered as a player target.
 */
using Svelto.Command;
using Svelto.ServiceLayer;
using Svelto.IoC;

internal sealed class AttackCommand : ICommand, IInjectableCommand
{
    private ActionData actionData;
    private MachineDestructionEffects targets;
    private ItemCalculator modules;
    private WeaponFireDispatcher dispatcher;
    private TimedEffectScheduler attacker;
    private TargetIndexTable validator;

    public AttackCommand()
    {
    }

    [Inject]
    public MachineDestructionEffects Targets
    {
        private get
        {
            return targets;
        }
        set
        {
            targets = value;
        }
    }

    [Inject]
    public ItemCalculator Modules
    {
        private get
        {
            return modules;
        }
        set
        {
            modules = value;
        }
    }

    [Inject]
    public WeaponFireDispatcher Dispatcher
    {
        private get
        {
            return dispatcher;
        }
        set
        {
            dispatcher = value;
        }
    }

    [Inject]
    public TimedEffectScheduler Attacker
    {
        private get
        {
            return attacker;
        }
        set
        {
            attacker = value;
        }
    }

    [Inject]
    public TargetIndexTable Validator
    {
        private get
        {
            return validator;
        }
        set
        {
            validator = value;
        }
    }

    /// <summary>
    /// Must be called with an ActionData before Execute, because `as` yields null for any other
    /// object and Execute reads its fields without a check. It returns this so calls can be
    /// chained.
    /// </summary>
    public ICommand Inject(object a)
    {
        actionData = (a as ActionData);
        return this;
    }

    public void Execute()
    {
        if (!Validator.Contains(TargetType.Player, actionData.machineId))
        {
            return;
        }
        Attacker.RemovePrimaryEffect(actionData, TargetType.TeamBase);
        // The damage result computed here is the input ProcessTargets consumes on the next line,
        // so the two calls must stay in this order.
        var result = Modules.ApplyDamageHits(TargetType.TeamBase, actionData.GetTime(), actionData.machineId, actionData.hitResults);
        Targets.ProcessTargets(result, actionData.machineId, actionData.cubePosition, TargetType.TeamBase);
        // Only the first hit result is passed on, so hitResults must hold at least one entry or
        // the index throws.
        Dispatcher.FireWeapon(TargetType.TeamBase, actionData.hitResults[0], false, actionData.cubePosition, actionData.machineId, actionData.hitPoint);
    }
}
