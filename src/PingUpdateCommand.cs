/*
 * Sets a player's ping from the injected PingCommandData, skipping players that have no registered
 * machine updater; Inject must run before Execute.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class PingUpdateCommand : ICommand, IInjectableCommand
{
	[Inject]
	public MachineUpdaterRegistry MachineRegistry
	{
		get
		{
			return this.machineRegistry;
		}
		set
		{
			this.machineRegistry = value;
		}
	}

	public void Execute()
	{
		if (this.MachineRegistry.HasUpdater(this.pingData.playerId))
		{
			// Half the time since sendTime, taken as the one-way delay: sent at 10.0 and handled
			// at 10.3 gives 0.15 seconds.
			float time = (UnityEngine.Time.time - this.pingData.sendTime) * 0.5f;
			IMachineUpdater machineUpdater = this.MachineRegistry.GetUpdater(this.pingData.playerId);
			machineUpdater.SetPing(time);
		}
	}

	public ICommand Inject(object value)
	{
		this.pingData = (value as PingCommandData);
		return this;
	}

	private PingCommandData pingData;

	private MachineUpdaterRegistry machineRegistry;
}
