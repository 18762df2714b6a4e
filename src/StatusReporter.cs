/*
 * Times the interval between screen-controller notifications by adding up tick time. On each
 * notification after the first, it logs the previous interval in whole seconds together with the
 * time recorded when that interval started.
 */
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class StatusReporter : ComponentBase2, ITickable, ITickableBase
{
	string cheatedTime;

	GuiScreenController stats;
	
	float previousTime = -1f;

	[Inject]
	internal GuiScreenController Stats
	{
		private get
		{
			return stats;
		}
		set
		{
			stats = value;
		}
	}

	public void OnDependenciesInjected()
	{
		Stats.AddListener(StopCheatingTime);			
	}
	
	void StopCheatingTime()
	{
		if (cheatedTime != null)
		{
			AnalyticsEvents.LogWaitDetail(StringResolver.ResolveString(85325237), cheatedTime, Mathf.FloorToInt(previousTime));
		}
		
		// The counter restarts and the current time is recorded for the next log.
		previousTime = 0f;
		cheatedTime = Stats.GetCurrentTime().ToString();
	}
	
	public void Tick(float deltatime)
	{
		previousTime += deltatime;
	}
}
