/*
 * Shows the player's respawn wait on a HUD view. Listeners are added once dependencies are
 * injected and removed on framework destruction. They start a per-frame countdown for the player's
 * slot, hide the view when a cube view event names that slot, and stop the countdown on
 * cancellation. SetWaitView must run before these events arrive.
 */
using Svelto.Tasks;


using System.Collections;
using UnityEngine;
using Svelto.Context;
using Svelto.IoC;

sealed class WaitTimeHudController : ComponentBase2, IWaitForFrameworkDestruction
{
	[Inject]
	internal EventBus GameEvents { private get { return gameEvents; } set { gameEvents = value; } }
	EventBus gameEvents;

	[Inject]
	internal TargetAssignments Teams { private get { return teams; } set { teams = value; } }
	TargetAssignments teams;

	internal Simulation.HUDWaitTimeView GetWaitView() { return waitView; }
	internal void SetWaitView(Simulation.HUDWaitTimeView view) { waitView = view; }

	public void OnDependenciesInjected()
	{
		GameEvents.AddCountListener(OnCountdownStarted);
		GameEvents.AddItemListener(OnCubeViewChanged);
		GameEvents.AddLevelListener(OnCountdownCancelled);
	}

	public void OnFrameworkDestroyed()
	{
		GameEvents.RemoveCountListener(OnCountdownStarted);
		GameEvents.RemoveItemListener(OnCubeViewChanged);
		GameEvents.RemoveLevelListener(OnCountdownCancelled);
	}

	void OnCubeViewChanged(CubeViewInfo info)
	{
		if (Teams.IsPlayerSlot(info.PlayerId))
			GetWaitView().gameObject.SetActive(false);
	}

	void OnCountdownStarted(int slot, int seconds)
	{
		if (Teams.IsPlayerSlot(slot))
		{
			if (countdownTask != null)
				countdownTask.Stop();
			countdownTask = TaskRunner.Instance.CreateTask().Start(Countdown(seconds), true);
		}
	}

	IEnumerator Countdown(int totalSeconds)
	{
		GetWaitView().gameObject.SetActive(true);

		float remaining = totalSeconds;
		// One above the total, so the first frame always writes the text.
		int lastShown = totalSeconds + 1;
		int shown = 0;
		string text = "";

		// A total of zero or less skips the loop, so the division below never divides by zero.
		while (remaining > 0.0f)
		{
			remaining -= UnityEngine.Time.deltaTime;
			// Rounds the remaining time up: 4.3 shows 5 and 0.2 shows 1; 75 formats as 1 minute,
			// 15 seconds.
			shown = (int)remaining + 1;
			if (shown != lastShown)
			{
				text = string.Format(StringResolver.ResolveString(85245962), shown/60, shown%60);
				GetWaitView().ShowTime(text);
				GetWaitView().Pulse();
				lastShown = shown;
			}
			GetWaitView().SetFill(remaining/totalSeconds);
			yield return null;
		}
		// The final frame can leave remaining slightly below zero, so the fill is forced to 0.
		GetWaitView().ShowTime(StringResolver.ResolveString(85246015));
		GetWaitView().SetFill(0.0f);
	}

	void OnCountdownCancelled(int slot)
	{
		// The slot is ignored, and the task reference is kept, so a later cancel stops and resets
		// again.
		if (countdownTask != null)
		{
			countdownTask.Stop();
			GetWaitView().ShowTime(StringResolver.ResolveString(85246015));
			GetWaitView().ClearFill(0.0f);
		}
	}

	TaskRoutine countdownTask;
	Simulation.HUDWaitTimeView waitView;
}
