/*
 * Forwards the injected CommandPayload to the DisconnectHandler given through SetHandler; both
 * SetHandler and Inject must run before Execute.
 */
using Svelto.Command;

internal sealed class ForwardToHandlerCommand : ICommand, IInjectableCommand
{
	public void SetHandler(DisconnectHandler handler)
	{
		this.handler = handler;
	}

	public ICommand Inject(object context)
	{
		// A context of any other type becomes null through as, and Execute forwards that null.
		this.payload = (context as CommandPayload);
		return this;
	}

	private DisconnectHandler GetHandler()
	{
		return this.handler;
	}

	public void Execute()
	{
		this.GetHandler().ReceiveInput(this.payload);
	}

	private CommandPayload payload;

	private DisconnectHandler handler;
}
