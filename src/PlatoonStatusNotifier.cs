/*
 * Turns platoon membership and the battle-queue flag into a single PlatoonStatus, and raises
 * PlatoonStatusChanged only when that value changes. OnPlatoonLoaded sets the counts,
 * onQueuedChanged sets availability, and both recompute through UpdateStatus.
 */
using System;
using System.Linq;
using Svelto.Context;
using Svelto.IoC;

internal sealed class PlatoonStatusNotifier : IWaitForFrameworkDestruction, IWaitForFrameworkInitialization
{
	public Action<PlatoonStatus> PlatoonStatusChanged;

	private PlatoonStatus currentStatus;

	private bool isSolo;

	private bool isAvailable;

	private bool anyInQueue;

	private bool allInQueue;

	[Inject]
	public BattleQueueState ConnectionSource { private get; set; }

	public PlatoonStatusNotifier()
	{
		// A no-op handler lets UpdateStatus raise the event without a null check; isSolo starts
		// true, so the status stays Max until a platoon loads.
		this.PlatoonStatusChanged = new Action<PlatoonStatus>(PlatoonStatusNotifier.IgnoreStatus);
		this.isSolo = true;
	}

	public void OnFrameworkInitialized()
	{
		this.ConnectionSource.onQueuedChanged += new Action<bool>(this.OnAvailabilityChanged);
	}

	public void OnFrameworkDestroyed()
	{
		this.ConnectionSource.onQueuedChanged -= new Action<bool>(this.OnAvailabilityChanged);
	}

	/// <summary>
	/// No platoon is counted as a solo group of one.
	/// </summary>
	public void OnPlatoonLoaded(ChatMessage data)
	{
		if (!data.HasPlatoon())
		{
			this.UpdateCounts(0, 1);
		}
		else
		{
			CubeEntry[] players = data.GetMembers();
			int inQueueCount = Enumerable.Count<CubeEntry>(Enumerable.Where<CubeEntry>(players, (CubeEntry p) => p.Role == CubeEntry.MemberRole.InQueue));
			int maxInQueue = data.CountJoinedMembers();
			this.UpdateCounts(inQueueCount, maxInQueue);
		}
	}

	private void UpdateCounts(int inQueueCount, int maxInQueue)
	{
		this.isSolo = (maxInQueue == 1);
		this.anyInQueue = (inQueueCount > 0);
		this.allInQueue = (inQueueCount == maxInQueue);
		this.UpdateStatus();
	}

	private void OnAvailabilityChanged(bool available)
	{
		this.isAvailable = available;
		this.UpdateStatus();
	}

	/// <summary>
	/// Solo gives Max. Unavailable gives OfflinePlatoon if anyone is queued, otherwise Max.
	/// Available gives PlatoonQueued when the queued count equals the joined count, otherwise
	/// PlatoonOnline. For example, 3 joined, 1 queued and available gives PlatoonOnline.
	/// </summary>
	private void UpdateStatus()
	{
		PlatoonStatus switchMode = PlatoonStatus.Max;
		if (this.isSolo)
		{
			switchMode = PlatoonStatus.Max;
		}
		else if (!this.isAvailable)
		{
			if (this.anyInQueue)
			{
				switchMode = PlatoonStatus.OfflinePlatoon;
			}
		}
		else if (this.allInQueue)
		{
			switchMode = PlatoonStatus.PlatoonQueued;
		}
		else
		{
			switchMode = PlatoonStatus.PlatoonOnline;
		}
		if (this.currentStatus != switchMode)
		{
			this.PlatoonStatusChanged(switchMode);
			this.currentStatus = switchMode;
		}
	}

	private static void IgnoreStatus(PlatoonStatus status)
	{
	}
}
