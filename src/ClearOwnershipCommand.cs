/// <summary>
/// Command that receives a MachinePositionMessage through Inject and, on Execute, raises the
/// injected CoreEventBus's core-spawned event with its Position. Inject must run before Execute.
/// </summary>
internal sealed class ClearOwnershipCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    MachinePositionMessage commandData;
    [Svelto.IoC.Inject]
    public CoreEventBus OwnerService
    {
        private get { return ownerService; }
        set { ownerService = value; }
    }

    public Svelto.Command.ICommand Inject(object param)
    {
        commandData = param as MachinePositionMessage;
        return this;
    }

    public void Execute()
    {
        OwnerService.RaiseCoreSpawned(commandData.Position);
    }

    CoreEventBus ownerService;
}
