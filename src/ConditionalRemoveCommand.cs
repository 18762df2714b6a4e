/*
 * Command that takes an EnemySpottedEvent through Inject and raises a level-changed event for its
 * player index, but only when the rules treat that index as a player slot.
 */
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;

class ConditionalRemoveCommand : ICommand, IInjectableCommand
{
	[Inject]
	internal TargetAssignments Rules { private get; set; }

	[Inject]
    internal EventBus Service { private get; set; }

	internal EnemySpottedEvent data;

	public void Execute()
	{
		if (Rules.IsPlayerSlot(data.playerIndex))
		{
			Service.RaiseLevelChanged(data.playerIndex);
		}
	}

	/// <summary>
	/// Must be called before Execute; returns itself for chaining.
	/// </summary>
	public ICommand Inject(object command)
    {

        data = command as EnemySpottedEvent;

		return this;
	}
}
