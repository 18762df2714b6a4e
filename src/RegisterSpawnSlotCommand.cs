/*
 * Records a bonus the local player earned: what it was for (the slot's target kind), about whom
 * (the slot) and how many (the tick count).
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class RegisterSpawnSlotCommand : ICommand
{
    readonly SpawnSlot _bonus;

    [Inject]
    internal BonusTicker Bonuses { private get; set; }

    public RegisterSpawnSlotCommand(SpawnSlot bonus)
    {
        _bonus = bonus;
    }

    public void Execute()
    {
        Bonuses.Register(_bonus);
    }
}
