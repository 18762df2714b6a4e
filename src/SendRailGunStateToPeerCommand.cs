/*
 * Sends a railgun state to the peer: Inject stores the incoming RailGunStateData, and Execute
 * copies its shooter, player, weapon cell and state into a fresh object.
 */
using NetworkEvents;
using Svelto.Command;
using Svelto.IoC;

internal sealed class SendRailGunStateToPeerCommand : ICommand, IInjectableCommand
{
	private RailGunStateData stateData;

	private EventDispatcher networkSender;

	[Inject]
	public EventDispatcher NetworkSender
	{
		private get
		{
			return this.networkSender;
		}
		set
		{
			this.networkSender = value;
		}
	}

	public ICommand Inject(object value)
	{
		this.stateData = (value as RailGunStateData);
		return this;
	}

	public void Execute()
	{
		RailGunStateData value = new RailGunStateData(this.stateData.shooterId, this.stateData.playerId, this.stateData.weaponCell, this.stateData.state);
		// The sequence id goes with the event rather than in the copied payload.
		this.NetworkSender.SendToPeer(NetworkEvent.RailGunState, this.stateData.SequenceId, value);
	}
}
