/*
 * Turns a spawn request into a Build spawn slot and registers it by running a
 * RegisterSpawnSlotCommand at once.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class StartBuildCommand : ICommand, IInjectableCommand
{
    private SpawnRequestData _data;
    private ICommandFactory _commandFactory;

    [Inject]
    public ICommandFactory CommandBuilder
    {
        private get
        {
            return _commandFactory;
        }
        set
        {
            _commandFactory = value;
        }
    }

    public ICommand Inject(object registerData)
    {
        // An argument that is not a SpawnRequestData leaves _data null, and Execute then throws.
        _data = registerData as SpawnRequestData;
        return this;
    }

    public void Execute()
    {
        CommandBuilder.Build<RegisterSpawnSlotCommand>(new object[] { new SpawnSlot(_data.SequenceId, _data.GetOwnerId(), 1u, ModifierType.Build) }).Execute();
    }
}
