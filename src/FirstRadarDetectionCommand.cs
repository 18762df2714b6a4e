/*
 * The game server confirmed that the local player's radar detected an enemy first: the bonus for
 * it is asked for, as for spotting an enemy first.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class FirstRadarDetectionCommand : ICommand, IInjectableCommand
{
    StatusMessage _data;

    [Inject]
    internal TargetAssignments IdProvider { private get; set; }

    [Inject]
    internal ICommandFactory CommandFactory { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as StatusMessage;
        return this;
    }

    public void Execute()
    {
        CommandFactory.Build<RegisterSpawnSlotCommand>(new object[]
        {
            new SpawnSlot(_data.GetStatusValue(), IdProvider.GetPlayerSlot(), 1u, ModifierType.BuildRequest)
        }).Execute();
    }
}
