/*
 * Reports the player's health to the server as a whole percentage. A slot change on the player's
 * own slot sends a fixed 50. A framework lifecycle event sends the ratio from the progress
 * tracker, unless a report has already gone out. The listeners are added after injection and
 * removed when the framework is destroyed.
 */
using Svelto.Context;
using Svelto.IoC;
using UnityEngine;

internal sealed class HealthUpdater : ComponentBase2, IWaitForFrameworkDestruction
{
	private bool _healthSent;
	private ButtonService _frameworkEvents;
	private TargetAssignments _healthProvider;
	private INetworkEventHandler _networkSender;
	private TargetProgressTracker _healthCalculator;
	private DeferredRunner _frameworkLifecycle;

	[Inject]
	public ButtonService FrameworkEvents
	{
		private get { return _frameworkEvents; }
		set { _frameworkEvents = value; }
	}

	[Inject]
	public TargetAssignments HealthProvider
	{
		private get { return _healthProvider; }
		set { _healthProvider = value; }
	}

	[Inject]
	public INetworkEventHandler NetworkSender
	{
		private get { return _networkSender; }
		set { _networkSender = value; }
	}

	[Inject]
	public TargetProgressTracker HealthCalculator
	{
		private get { return _healthCalculator; }
		set { _healthCalculator = value; }
	}

	[Inject]
	public DeferredRunner FrameworkLifecycle
	{
		private get { return _frameworkLifecycle; }
		set { _frameworkLifecycle = value; }
	}

	public void OnDependenciesInjected()
	{
		FrameworkEvents.AddSlotChangedListener(OnSlotEvent);
		FrameworkLifecycle.AddListener(OnFrameworkEvent);
	}

	public void OnFrameworkDestroyed()
	{
		FrameworkEvents.RemoveSlotChangedListener(OnSlotEvent);
		FrameworkLifecycle.RemoveListener(OnFrameworkEvent);
	}

	private void OnSlotEvent(int slot, int value)
	{
		if (HealthProvider.IsPlayerSlot(slot))
		{
			SendHealth(0.5f);
		}
	}

	private void OnFrameworkEvent()
	{
		if (!_healthSent)
		{
			float ratio = HealthCalculator.GetProgressRatio(HealthProvider.GetPlayerSlot());
			SendHealth(ratio);
		}
	}

	/// <summary>
	/// _healthSent is set before sending, so lifecycle events send nothing after the first report.
	/// The ratio is scaled and rounded; for example, 0.734 becomes 73.
	/// </summary>
	private void SendHealth(float ratio)
	{
		_healthSent = true;
		NetworkSender.Handle(NetworkEvents.NetworkEvent.CurrentHealthUpdateClassicMode, (SerializableData)new UintPayload((uint)Mathf.RoundToInt(ratio * 100f)));
	}
}
