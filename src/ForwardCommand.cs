/*
 * Holds the RemoteInputData given to Inject and hands it to the injected RemoteInputDispatcher
 * when executed, so Inject must come before Execute.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class ForwardCommand : ICommand, IInjectableCommand
{
    RemoteInputData _data;

    [Inject]
    public RemoteInputDispatcher CommandSink { private get; set; }

    public ICommand Inject(object data)
    {
        _data = data as RemoteInputData;
        return this;
    }

    public void Execute()
    {
        CommandSink.ApplyInputs(_data);
    }
}
