/*
 * Command that stores the PingCommandData given to Inject and, on Execute, passes it to the
 * injected network handler as a SetClientPing event, so Inject must run before Execute.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class GetClientPingsCommand : ICommand, IInjectableCommand
{
	private PingCommandData pingData;

	private INetworkEventHandler clientPingSender;

	[Inject]
	public INetworkEventHandler ClientPingSender
	{
		private get
		{
			return clientPingSender;
		}
		set
		{
			clientPingSender = value;
		}
	}

	public ICommand Inject(object data)
	{
		pingData = data as PingCommandData;
		return this;
	}

	public void Execute()
	{
		ClientPingSender.Handle(NetworkEvents.NetworkEvent.SetClientPing, pingData);
	}
}
