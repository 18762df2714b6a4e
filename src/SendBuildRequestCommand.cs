/*
 * Turns an injected status message into a build-request spawn slot and registers it at once. The
 * message's status value and the slot from IdProvider go into a SpawnSlot, which is run through
 * RegisterSpawnSlotCommand.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class SendBuildRequestCommand : ICommand, IInjectableCommand
{
    StatusMessage _message;

    [Inject]
    public TargetAssignments IdProvider { private get; set; }

    [Inject]
    public ICommandFactory CommandFactory { private get; set; }

    public ICommand Inject(object dependency)
    {
        _message = dependency as StatusMessage;

        return this;
    }

    public void Execute()
    {
        CommandFactory.Build<RegisterSpawnSlotCommand>(new object[]
        {
            new SpawnSlot(_message.GetStatusValue(), IdProvider.GetPlayerSlot(), 1u, ModifierType.BuildRequest)
        }).Execute();
    }
}
