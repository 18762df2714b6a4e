/*
 * Applies a network spotted event: Inject stores the event, and Execute registers its PlayerIndex
 * with the injected LifeEventSource.
 */
using UnityEngine;
using System;
using Svelto.Command;

sealed class RemoteEnemySpottedCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    private EnemySpottedEvent _networkData;
    private LifeEventSource _cubeController;

    [Svelto.IoC.Inject]
    public LifeEventSource Inventory
    {
        private get
        {
            return _cubeController;
        }
        set
        {
            _cubeController = value;
        }
    }

	public Svelto.Command.ICommand Inject(System.Object value)
	{
		// Inject must receive an EnemySpottedEvent before Execute; any other type leaves the field
		// null.
		_networkData = value as EnemySpottedEvent;
		
		return this;
	}
	
	public void Execute()
	{
        Inventory.RegisterSpotted (_networkData.PlayerIndex);
	}
}
