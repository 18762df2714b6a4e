/*
 * Command that passes a stored item id first to the session, cast to PitStatsTracker, and then to
 * the shop storage with 0u. Inject must run before Execute, or the id is 0.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class SelectItemCommand : ICommand, IInjectableCommand
{
	private int itemId;

	[Inject]
	internal IPlayerStatsTracker Session { private get; set; }

	[Inject]
	internal ShopStorage SelectionService { private get; set; }

	public void Execute()
	{
		PitStatsTracker hangar = Session as PitStatsTracker;
		hangar.__n45e47b0516112f7a49a7f081(itemId);
		SelectionService.SetItem(itemId, 0u);
	}

	public ICommand Inject(object value)
	{
		// Anything other than a boxed int throws when unboxed.
		itemId = (int)value;
		return this;
	}
}
