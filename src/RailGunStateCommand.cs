/*
 * Forwards injected RailGunStateData to the INetworkEventHandler as a RailGunState network event.
 */
using UnityEngine;
using System;

internal sealed class RailGunStateCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    private RailGunStateData _commandData;
    private INetworkEventHandler _eCommandInvoker;

    [Svelto.IoC.Inject]
    public INetworkEventHandler EventBus
    {
        private get
        {
            return _eCommandInvoker;
        }
        set
        {
            _eCommandInvoker = value;
        }
    }

	public Svelto.Command.ICommand Inject(System.Object value)
	{
		// Any other type leaves null, which Execute passes to the handler unchanged.
		_commandData = value as RailGunStateData;

		return this;
	}
	
	public void Execute()
	{
        EventBus.Handle(NetworkEvents.NetworkEvent.RailGunState, ( SerializableData ) _commandData);
	}
}
