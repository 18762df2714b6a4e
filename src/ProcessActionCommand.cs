/*
 * A command that carries a PingMessage: Inject stores it, and Execute forwards its position, kind
 * and tileX to the injected ActionService.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class ProcessActionCommand : ICommand, IInjectableCommand
{
    PingMessage message;

    [Inject]
    ActionService ActionService { get; set; }

    [Inject]
    ActionBridge ActionBridge { get; set; }

    public ICommand Inject(object obj)
    {
        // Any other type leaves message null, so Execute would throw.
        message = obj as PingMessage;
        return this;
    }

    public void Execute()
    {
        ActionService.RaisePing(message.position, message.kind, message.tileX);
    }
}
