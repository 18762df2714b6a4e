/*
 * Plays sound when a team's shield turns on or off. After injection it subscribes to the shield
 * event source, and it unsubscribes when the framework is destroyed. Each change posts the on or
 * off sound at that team's base object. When the player registry reports a player at that team id,
 * it also runs an AudioEventCommand for the matching voice line.
 */
using System;
using Fabric;
using Svelto.Context;
using Svelto.IoC;

internal sealed class FusionShieldAudio : ComponentBase2, IWaitForFrameworkDestruction
{
	[Inject]
	public TargetIndexTable TeamRegistry
	{
		private get
		{
			return this.teamRegistry;
		}
		set
		{
			this.teamRegistry = value;
		}
	}

	[Inject]
	public BoolArrayObserver ShieldEventSource
	{
		private get
		{
			return this.shieldEventSource;
		}
		set
		{
			this.shieldEventSource = value;
		}
	}

	[Inject]
	public ICommandFactory ObjectBuilder
	{
		private get
		{
			return this.objectBuilder;
		}
		set
		{
			this.objectBuilder = value;
		}
	}

	[Inject]
	public TargetAssignments PlayerRegistry
	{
		private get
		{
			return this.playerRegistry;
		}
		set
		{
			this.playerRegistry = value;
		}
	}

	[Inject]
	public TargetObjectProvider TargetProvider
	{
		private get
		{
			return this.targetProvider;
		}
		set
		{
			this.targetProvider = value;
		}
	}

	public void OnDependenciesInjected()
	{
		this.ShieldEventSource.Subscribe(new Action<int, bool>(this.OnShieldStateChanged));
	}

	public void OnFrameworkDestroyed()
	{
		// A new delegate for the same instance and method compares equal, so this removes the one
		// added in OnDependenciesInjected.
		this.ShieldEventSource.Unsubscribe(new Action<int, bool>(this.OnShieldStateChanged));
	}

	private void OnShieldStateChanged(int teamId, bool shieldOn)
	{
		// The team id is turned into the base's index, and that index picks the object the sound
		// is attached to.
		int baseIndex = this.TeamRegistry.GetExtra(TargetType.TeamBase, teamId);
		UnityEngine.GameObject gameObject = this.TargetProvider.GetTargetObject(TargetType.TeamBase, baseIndex);
		EventManager.Instance.PostEvent((!shieldOn) ? this.shieldOffEvent : this.shieldOnEvent, EventAction.PlaySound, null, gameObject);
		if (this.PlayerRegistry.IsPlayerAt(teamId))
		{
			this.ObjectBuilder.Build<AudioEventCommand>().Inject((!shieldOn) ? this.shieldOffVoiceEvent : this.shieldOnVoiceEvent).Execute();
		}
	}

	private TargetIndexTable teamRegistry;

	private BoolArrayObserver shieldEventSource;

	private ICommandFactory objectBuilder;

	private TargetAssignments playerRegistry;

	private TargetObjectProvider targetProvider;

	/// <summary>
	/// Event names are resolved once per instance.
	/// </summary>
	private string shieldOnVoiceEvent = AudioFabricEvent.Name(AudioFabricGameEvents.FusionShieldOnVO);

	private string shieldOffVoiceEvent = AudioFabricEvent.Name(AudioFabricGameEvents.FusionShieldOffVO);

	private string shieldOnEvent = AudioFabricEvent.Name(AudioFabricGameEvents.FusionShieldOn);

	private string shieldOffEvent = AudioFabricEvent.Name(AudioFabricGameEvents.FusionShieldOff);
}
