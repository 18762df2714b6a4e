/*
 * Svelto command that takes a payload through Inject and starts a round on the injected RoundTimer
 * at the payload's Rate. It uses the warmup duration when Inventory.IsPlayerSlot accepts the
 * payload's Amount, and the interval duration otherwise.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class ApplyItemCommand : ICommand, IInjectableCommand
{
	private IntFloatPayload payload;

	[Inject]
	internal TargetAssignments Inventory
	{
		private get;
		set;
	}

	[Inject]
	internal RoundTimer ItemStore
	{
		private get;
		set;
	}

	public ICommand Inject(object userData)
	{
		payload = (userData as IntFloatPayload);
		return this;
	}

	public void Execute()
	{
		if (Inventory.IsPlayerSlot(payload.Amount))
		{
			ItemStore.StartRound(payload.Rate, ItemStore.GetWarmupDuration());
		}
		else
		{
			ItemStore.StartRound(payload.Rate, ItemStore.GetIntervalDuration());
		}
	}
}
