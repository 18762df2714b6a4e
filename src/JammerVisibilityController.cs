/*
 * Switches minimap tracking of jammed targets on and off in a cycle whose length and show/hide
 * split depend on the balance of jammer power and radar power on each target. AddJammer and
 * RemoveJammer keep a record per target holding its jammer count and power. The radar contact
 * listeners add or subtract radar power, and each of these changes recomputes the durations. The
 * first built machine starts a task that walks every record each frame and flips tracking when the
 * current phase times out. Listeners are registered after injection and are removed, along with
 * the task, when the framework is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal sealed class JammerVisibilityController : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction
{
	private Dictionary<int, JammerTargetState> targets = new Dictionary<int, JammerTargetState>();

	private Svelto.Tasks.TaskRoutine visibilityTask;

	private TargetAssignments teamQueries;

	private MachineSetup spawnDispatcher;

	private MinimapPresenter visibilityController;

	private EnemyRadarNotifier radarEvents;

	private TargetIndexTable targetResolver;

	[Svelto.IoC.Inject]
	internal TargetAssignments TeamQueries
	{
		private get
		{
			return teamQueries;
		}
		set
		{
			teamQueries = value;
		}
	}

	[Svelto.IoC.Inject]
	internal MachineSetup SpawnDispatcher
	{
		private get
		{
			return spawnDispatcher;
		}
		set
		{
			spawnDispatcher = value;
		}
	}

	[Svelto.IoC.Inject]
	internal MinimapPresenter VisibilityController
	{
		private get
		{
			return visibilityController;
		}
		set
		{
			visibilityController = value;
		}
	}

	[Svelto.IoC.Inject]
	internal EnemyRadarNotifier RadarEvents
	{
		private get
		{
			return radarEvents;
		}
		set
		{
			radarEvents = value;
		}
	}

	[Svelto.IoC.Inject]
	internal TargetIndexTable TargetResolver
	{
		private get
		{
			return targetResolver;
		}
		set
		{
			targetResolver = value;
		}
	}

	public void OnDependenciesInjected()
	{
		SpawnDispatcher.AddBuiltListener(OnMachineBuilt);
		RadarEvents.AddContactGainedListener(IncreaseRadarPower);
		RadarEvents.AddContactLostListener(DecreaseRadarPower);
	}

	private void IncreaseRadarPower(int playerId, CubeEnemyRadar radar)
	{
		// Radar events carry a player id, which is mapped to the dictionary's target key. Contacts
		// on targets that have no jammer record are ignored.
		int key = TargetResolver.GetExtra(TargetType.Player, playerId);
		if (targets.ContainsKey(key))
		{
			JammerTargetState state = targets[key];
			state.RadarPower += radar.GetPower();
			RecalculateDurations(state);
		}
	}

	private void DecreaseRadarPower(int playerId, CubeEnemyRadar radar)
	{
		int key = TargetResolver.GetExtra(TargetType.Player, playerId);
		if (targets.ContainsKey(key))
		{
			JammerTargetState state = targets[key];
			state.RadarPower -= radar.GetPower();
			RecalculateDurations(state);
		}
	}

	private void OnMachineBuilt(GameObject machine, MachineSetupData setupData, bool isLocal)
	{
		// Only the first build starts the loop; later builds leave the running task alone.
		if (visibilityTask == null)
		{
			visibilityTask = TaskRunner.Instance.CreateTask().Start(VisibilityLoop(), runNow: true);
		}
	}

	public void AddJammer(int playerId, int targetId, CubeRadarJammer jammer)
	{
		// The jammer is ignored when both TeamQueries checks hold for the player; otherwise it
		// counts toward the target.
		if (!(TeamQueries.IsSameSlotAsPlayer(TargetType.Player, playerId) && !TeamQueries.IsPlayerSlot(playerId)))
		{
			if (targets.ContainsKey(targetId))
			{
				JammerTargetState state = targets[targetId];
				state.JammerCount++;
				state.JammerPower += jammer.GetPower();
				RecalculateDurations(state);
			}
			else
			{
				// A new target starts untracked with a zero timer. It first becomes tracked once
				// its HideDuration has passed.
				JammerTargetState newState = new JammerTargetState();
				newState.HideDuration = 0f;
				newState.ShowDuration = 0f;
				newState.IsVisible = false;
				newState.timer = 0f;
				newState.TargetId = targetId;
				newState.JammerPower = jammer.GetPower();
				newState.RadarPower = 0f;
				newState.JammerCount = 1;
				JammerTargetState state = newState;
				RecalculateDurations(state);
				targets.Add(targetId, state);
			}
		}
	}

	private void RecalculateDurations(JammerTargetState state)
	{
		// Jammer power is capped at 54 and radar power at 108. The difference therefore runs from
		// -108 to 54, and the cycle runs from 3.5 s (equal powers) to 37.5 s (radar 108, no
		// jammer).
		float jammerPower = Mathf.Min(54f, state.JammerPower);
		float radarPower = Mathf.Min(108f, state.RadarPower);
		float difference = jammerPower - radarPower;
		float cycleDuration = Mathf.Abs(difference) / 54f * 17f + 3.5f;
		float bias = difference * 0.15f / 54f;
		float showRatio = 0f;
		// The show ratio is 0.85 to 1.0 when jammer power is at least radar power, and 0 to 0.3
		// otherwise. Example: jammer 27 and radar 54 give a difference of -27, a cycle of 12 s, a
		// bias of -0.075 and a ratio of 0.225. That is 2.7 s shown and 9.3 s hidden.
		showRatio = ((!(bias >= 0f)) ? (0.3f + bias) : (0.85f + bias));
		state.ShowDuration = cycleDuration * showRatio;
		state.HideDuration = cycleDuration * (1f - showRatio);
	}

	public void RemoveJammer(int playerId, int targetId, bool onlyIfPlayerSlot, CubeRadarJammer jammer)
	{
		// When onlyIfPlayerSlot is set, removal happens only for player slots. Removing the last
		// jammer drops the record and untracks the target, with no further recalculation.
		if ((!onlyIfPlayerSlot || TeamQueries.IsPlayerSlot(playerId)) && targets.ContainsKey(targetId))
		{
			JammerTargetState state = targets[targetId];
			state.JammerCount--;
			state.JammerPower -= jammer.GetPower();
			if (state.JammerCount == 0)
			{
				targets.Remove(targetId);
				VisibilityController.SetPlayerTracked(targetId, false);
			}
			else
			{
				RecalculateDurations(state);
			}
		}
	}

	private void UpdateVisibility(JammerTargetState state)
	{
		// A phase ends on the first frame the timer exceeds its duration. The timer then resets to
		// zero, so any leftover time is dropped.
		state.timer += Time.deltaTime;
		if (state.IsVisible && state.timer > state.ShowDuration)
		{
			state.IsVisible = false;
			VisibilityController.SetPlayerTracked(state.TargetId, false);
			state.timer = 0f;
		}
		else if (!state.IsVisible && state.timer > state.HideDuration)
		{
			state.IsVisible = true;
			VisibilityController.SetPlayerTracked(state.TargetId, true);
			state.timer = 0f;
		}
	}

	internal void AddJammerPower(int targetId, float power)
	{
		// The power changes without a recalculation, so it affects the durations only at the next
		// add, remove or radar change.
		if (!targets.TryGetValue(targetId, out var state))
		{
			return;
		}
		state.JammerPower += power;
	}

	private IEnumerator VisibilityLoop()
	{
		while (true)
		{
			// Runs every frame until OnFrameworkDestroyed stops the task.
			foreach (KeyValuePair<int, JammerTargetState> currentEntry in targets)
			{
				UpdateVisibility(currentEntry.Value);
			}
			yield return null;
		}
	}

	public bool IsTargetHidden(int targetId)
	{
		// Returns the stored IsVisible flag. Targets without a jammer record report false.
		if (targets.ContainsKey(targetId))
		{
			return targets[targetId].IsVisible;
		}
		return false;
	}

	public void OnFrameworkDestroyed()
	{
		if (visibilityTask != null)
		{
			visibilityTask.Stop();
		}
		SpawnDispatcher.RemoveBuiltListener(OnMachineBuilt);
		RadarEvents.RemoveContactGainedListener(IncreaseRadarPower);
		RadarEvents.RemoveContactLostListener(DecreaseRadarPower);
	}

	/// <summary>
	/// The record is a class, so changes made through a dictionary lookup persist without being
	/// written back.
	/// </summary>
	private sealed class JammerTargetState
	{
		public int TargetId;

		public int JammerCount;

		public float ShowDuration;

		public float HideDuration;

		public bool IsVisible;

		public float timer;

		public float JammerPower;

		public float RadarPower;
	}
}
