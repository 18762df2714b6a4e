/*
 * Command that, when executed, sends a MachineDestroyed event carrying an empty SerializableData
 * through the injected network event handler.
 */
using UnityEngine;
using Svelto.Command;

using Services.Web.PlayerIO;

internal sealed class SendMachineDestroyedCommand : ICommand
{
	INetworkEventHandler dataHandler;	

	[Svelto.IoC.Inject]
	internal INetworkEventHandler EventDispatcher
	{
		private get { return dataHandler; }
		set { dataHandler = value; }
	}

	public void Execute()
	{
		EventDispatcher.Handle(
			NetworkEvents.NetworkEvent.MachineDestroyed,
			new SerializableData());
	}
}
