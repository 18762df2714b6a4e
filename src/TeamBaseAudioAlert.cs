/*
 * Plays the team-base-under-attack audio event when a team-base hit is reported on a target id
 * that Registry.IsPlayerAt accepts, at most once per ten seconds. The hit listener is attached in
 * OnFrameworkInitialized and removed in OnFrameworkDestroyed.
 */
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;

internal sealed class TeamBaseAudioAlert : IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
	private float lastAlertTime;

	private ButtonService events;

	private TargetAssignments registry;

	private ICommandFactory factory;

	[Inject]
	public ButtonService Events
	{
		private get
		{
			return events;
		}
		set
		{
			events = value;
		}
	}

	[Inject]
	public TargetAssignments Registry
	{
		private get
		{
			return registry;
		}
		set
		{
			registry = value;
		}
	}

	[Inject]
	public ICommandFactory Factory
	{
		private get
		{
			return factory;
		}
		set
		{
			factory = value;
		}
	}

	public void OnFrameworkInitialized()
	{
		Events.AddTeamBaseHitListener(OnCubesHit);
	}

	public void OnFrameworkDestroyed()
	{
		Events.RemoveTeamBaseHitListener(OnCubesHit);
	}

	private void OnCubesHit(int shooterId, int targetId, FasterList<CubeData> cubes)
	{
		if (Registry.IsPlayerAt(targetId))
		{
			PlayAlert(AudioFabricGameEvents.TeamBaseUnderAttack);
		}
	}

	private void PlayAlert(AudioFabricGameEvents audioEvent)
	{
		// lastAlertTime starts at 0, so the first alert needs Time.time above 10. Example: an
		// alert at 12 s blocks the next one until after 22 s.
		float num = UnityEngine.Time.time - lastAlertTime;
		if (num > 10f)
		{
			lastAlertTime = UnityEngine.Time.time;
			Factory.Build<AudioEventCommand>().Inject(AudioFabricEvent.StringEvents[(int)audioEvent]).Execute();
		}
	}
}
