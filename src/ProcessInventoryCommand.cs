/*
 * Starts the lobby timer with the float value of the GameTimeData passed to Inject; Inject must
 * run first with that type, or Execute dereferences null.
 */
using Mothership;
using Svelto.Command;
using Svelto.IoC;

internal sealed class ProcessInventoryCommand : ICommand, IInjectableCommand
{
	private GameTimeData _gameTimeData;

	[Inject]
	public LobbyStartTimer InventoryService
	{
		private get;
		set;
	}

	public ICommand Inject(object command)
	{
		_gameTimeData = (command as GameTimeData);
		return this;
	}

	public void Execute()
	{
		InventoryService.StartTimer(_gameTimeData.floatValue);
	}
}
