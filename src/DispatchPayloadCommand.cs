/*
 * Holds a BoolListData given through Inject and, on Execute, passes its flags to the injected
 * RoundTimer, so Inject must run first.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class DispatchPayloadCommand : ICommand, IInjectableCommand
{
    private BoolListData dataHolder;

    [Inject]
    internal RoundTimer Dispatcher { private get; set; }

    public ICommand Inject(object value)
    {
        this.dataHolder = value as BoolListData;
        return (ICommand)this;
    }

    public void Execute()
    {
        this.Dispatcher.ProcessResults(this.dataHolder.GetFlags());
    }
}
