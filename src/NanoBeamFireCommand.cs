/*
 * Command that, after Inject has stored the NanoBeamData, schedules a player-targeted primary
 * effect if the beam hit any cubes and a secondary effect if it has secondary cubes. It then sends
 * the beam data over the network as a NanoBeamFire event. The send happens even when both lists
 * are empty, and Inject must run before Execute.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class NanoBeamFireCommand : ICommand, IInjectableCommand
{
	private NanoBeamData beamData;

	private INetworkEventHandler nanoBeamSender;

	private CameraProbe targetSelection;

	private TimedEffectScheduler targetBroadcast;

	[Inject]
	public INetworkEventHandler NanoBeamSender
	{
		private get
		{
			return nanoBeamSender;
		}
		set
		{
			nanoBeamSender = value;
		}
	}

	[Inject]
	public CameraProbe TargetSelection
	{
		private get
		{
			return targetSelection;
		}
		set
		{
			targetSelection = value;
		}
	}

	[Inject]
	public TimedEffectScheduler TargetBroadcast
	{
		private get
		{
			return targetBroadcast;
		}
		set
		{
			targetBroadcast = value;
		}
	}

	public ICommand Inject(object data)
	{
		beamData = data as NanoBeamData;
		return this;
	}

	public void Execute()
	{
		if (beamData.hitCubes.Count > 0)
		{
			TargetBroadcast.AddPrimaryEffect((EffectSource)beamData, TargetType.Player);
		}
		if (beamData._secondaryCubes.Count > 0)
		{
			TargetBroadcast.AddSecondaryEffect(beamData, TargetType.Player);
		}
		NanoBeamSender.Handle(NetworkEvents.NetworkEvent.NanoBeamFire, (SerializableData)beamData);
	}
}
