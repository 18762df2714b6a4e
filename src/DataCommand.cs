/*
 * Takes a machine rotation message as its dependency and, when executed, raises a reset for that
 * message's machine id on the injected dispatcher.
 */
using Svelto.Command;
using Svelto.IoC;

sealed class DataCommand : ICommand, IInjectableCommand
{
    MachineRotationMessage _message;
    TeamBaseEvents _commandExecutor;

    [Inject]
    public TeamBaseEvents CommandExecutorDependency
    {
        private get { return _commandExecutor; }
        set { _commandExecutor = value; }
    }

    public ICommand Inject(object dependency)
    {
        // Any dependency that is not a MachineRotationMessage leaves this null, and Execute then
        // throws NullReferenceException.
        _message = dependency as MachineRotationMessage;

        return this;
    }

    public void Execute()
    {
        CommandExecutorDependency.RaiseReset(_message.machineId);
    }
}
