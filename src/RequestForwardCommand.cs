/*
 * Forwards a byte and short pair to the event bus's count-changed notification.
 */
using Svelto.Command;
using Svelto.IoC;

sealed class RequestForwardCommand : ICommand, IInjectableCommand
{
    ByteShortPayload payload;

    [Inject]
    internal EventBus Service { private get; set; }

    /// <summary>
    /// Inject must receive a ByteShortPayload before Execute; any other object makes the as-cast
    /// yield null.
    /// </summary>
    public ICommand Inject(object data)
    {
        payload = data as ByteShortPayload;
        return this;
    }

    public void Execute()
    {
        Service.RaiseCountChanged(payload.ByteValue, payload.ShortValue);
    }
}
