using Svelto.Command;
using Svelto.IoC;

internal sealed class ForwardCommand : ICommand, IInjectableCommand
{
    CommandData2 _data;

    [Inject]
    public RemoteInputDispatcher CommandSink { private get; set; }

    public ICommand Inject(object data)
    {
        _data = data as CommandData2;
        return this;
    }

    public void Execute()
    {
        CommandSink.ApplyInputs(_data);
    }
}
