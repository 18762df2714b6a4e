/*
 * Provides a broadcast hook for level changes, and a component that asks the chat controller to
 * resend its current-channel request. That request goes out whenever garage data is fetched, the
 * cube inventory initializes, or a save completes. Handlers are attached once dependencies are
 * injected and detached when the framework is destroyed.
 */
using System;

#pragma warning disable 162, 219, 414
internal sealed class OverclockerLevelEvents {
	/// <summary>
	/// Starts as an empty delegate, so Notify can invoke it without a null check even when nobody
	/// has subscribed.
	/// </summary>
	public Action<int, uint, OverclockerLevelData> LevelChanged = delegate {
	};

	public void Notify(int playerId, uint level, OverclockerLevelData data) {
		LevelChanged(playerId, level, data);
	}
}

internal sealed class ResetOnSignal : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction {
	private GarageController _tickerSource;
	private SaveController _eventSource;
	private ChatController _resetTarget;

	[Svelto.IoC.Inject]
	internal GarageController TickerSource
	{
		private get	{
			return _tickerSource;
		}
		set
		{
			_tickerSource = value;
		}
	}

	[Svelto.IoC.Inject]
	internal SaveController EventSource
	{
		private get	{
			return _eventSource;
		}
		set
		{
			_eventSource = value;
		}
	}

	[Svelto.IoC.Inject]
	internal ChatController ResetTarget
	{
		private get	{
			return _resetTarget;
		}
		set
		{
			_resetTarget = value;
		}
	}

	public void OnDependenciesInjected() {
		TickerSource.AddOnGarageDataFetched(new Action(RefreshChat));
		TickerSource.AddOnCubeInventoryInitializeCallback(new Action(RefreshChat));
		EventSource.AddSavedHandler(new Action<uint>(RefreshChat));
	}

	public void OnFrameworkDestroyed() {
		// The new delegate instances equal the ones added earlier, because delegates compare by
		// target and method.
		TickerSource.RemoveOnGarageDataFetched(new Action(RefreshChat));
		TickerSource.RemoveOnCubeInventoryInitializeCallback(new Action(RefreshChat));
		EventSource.RemoveSavedHandler(new Action<uint>(RefreshChat));
	}

	private void RefreshChat() {
		ResetTarget.SendCurrentChannelRequest();
	}

	/// <summary>
	/// This overload serves the save event, and the revision number is ignored.
	/// </summary>
	private void RefreshChat(uint revision) {
		ResetTarget.SendCurrentChannelRequest();
	}
}
