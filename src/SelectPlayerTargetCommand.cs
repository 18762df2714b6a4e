/*
 * Command that takes a player id through Inject, looks up that player's number in TargetSlots, and
 * releases that layer in HudController; Inject must run before Execute.
 */
using System;
using Svelto.Command;
using Svelto.IoC;

internal sealed class SelectPlayerTargetCommand : ICommand, IInjectableCommand
{
	private int playerID;

	[Inject]
	internal TargetIndexTable TargetSlots { get; private set; }

	[Inject]
	internal EntityRegistry HudController { get; private set; }

	public ICommand Inject(object value)
	{
		this.playerID = Convert.ToInt32(value);
		return this;
	}

	public void Execute()
	{
		int num = this.TargetSlots.GetExtra(TargetType.Player, this.playerID);
		this.HudController.ReleaseLayer(num);
	}
}
