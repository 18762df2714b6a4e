/*
 * Runs registered components in priority groups when the world switches. Components with FadeIn
 * false go into the list run while switching. That list is handed to the dispatcher once, at
 * construction. Components with FadeIn true run after the switch, through a task started on each
 * switch. Within a run, priorities go from lowest to highest, and each group waits for the longest
 * Duration in the previous group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal sealed class RunOnWorldSwitchingEngine : Svelto.ES.Legacy.IEngine
{
	private List<IRunOnWorldSwitching> switchingRunners;

	private List<IRunOnWorldSwitching> switchedRunners;

	public RunOnWorldSwitchingEngine(IDispatchWorldSwitching dispatcher)
	{
		switchingRunners = new List<IRunOnWorldSwitching>();
		switchedRunners = new List<IRunOnWorldSwitching>();
		// The iterator holds the list itself and starts only when first advanced, so components
		// added before then are included. Its isSwitchingIn argument is fixed here to
		// AppFlags.IsMothership.
		dispatcher.OnWorldIsSwitching.Add(RunByPriority(switchingRunners, AppFlags.IsMothership));
		dispatcher.OnWorldJustSwitched += new Action<bool>(OnWorldJustSwitched);
	}

	public Type[] AcceptedComponents()
	{
		return new Type[1]
		{
			typeof(IRunOnWorldSwitching)
		};
	}

	public void Add(Svelto.ES.Legacy.IComponent component)
	{
		// FadeIn picks the list, and Remove checks the same flag, so the flag must not change
		// while a component is registered.
		if (!(component as IRunOnWorldSwitching).FadeIn)
		{
			switchingRunners.Add(component as IRunOnWorldSwitching);
		}
		else
		{
			switchedRunners.Add(component as IRunOnWorldSwitching);
		}
	}

	public void Remove(Svelto.ES.Legacy.IComponent component)
	{
		if (!(component as IRunOnWorldSwitching).FadeIn)
		{
			switchingRunners.Remove(component as IRunOnWorldSwitching);
		}
		else
		{
			switchedRunners.Remove(component as IRunOnWorldSwitching);
		}
	}

	private void OnWorldJustSwitched(bool isSwitchingIn)
	{
		TaskRunner.Instance.Run(RunByPriority(switchedRunners, isSwitchingIn), runNow: true);
	}

	private IEnumerator RunByPriority(List<IRunOnWorldSwitching> runners, bool isSwitchingIn)
	{
		int minPriority = 0;
		int maxPriority = 0;
		if (runners.Count > 0)
		{
			// Seeding from the first runner keeps all-negative or all-positive ranges correct.
			// With no runners, both stay 0 and one empty pass runs.
			minPriority = (maxPriority = runners[0].Priority);
		}
		foreach (IRunOnWorldSwitching currentRunner in runners)
		{
			minPriority = Mathf.Min(currentRunner.Priority, minPriority);
			maxPriority = Mathf.Max(currentRunner.Priority, maxPriority);
		}
		int currentPriority = minPriority;
		// Every integer in the range is visited. Priorities 2 and 5 give passes 2, 3, 4 and 5, and
		// the empty passes cost no wait.
		while (currentPriority <= maxPriority)
		{
			float maxDuration = 0f;
			foreach (IRunOnWorldSwitching groupRunner in runners)
			{
				if (groupRunner.Priority == currentPriority)
				{
					maxDuration = Mathf.Max(groupRunner.Duration, maxDuration);
					groupRunner.Execute(isSwitchingIn);
				}
			}
			// A group with no positive duration moves straight to the next priority in the same
			// frame.
			if (maxDuration > 0f)
			{
				yield return new WaitForSeconds(maxDuration);
			}
			currentPriority++;
		}
	}
}
