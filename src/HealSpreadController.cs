/*
 * Drives a heal on a player target over several passes. A heal request records the target and the
 * amount still to restore. Each pass gives the healing distributor at most a fixed amount, turns
 * the per-cube results into fire requests and runs a health-update command. When the progress
 * tracker reports points applied to that target, the remainder shrinks and another pass runs. Once
 * nothing is left, a full-heal event is raised locally and sent over the network. Only one target
 * is tracked at a time, in instance fields.
 */
using System;
using System.Collections.Generic;

internal sealed class HealSpreadController : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction {
	private int _remainingHeal;
	private int _targetPlayerId;
	private int _targetIndex;
	private bool _isSpreading;
	/// <summary>
	/// Cap on the heal handed out in one pass, so larger remainders take several passes.
	/// </summary>
	private int _maxHealPerPass = 100000;

	private ButtonService _actorEvents;
	private TargetAssignments _entityLookup;
	private TargetIndexTable _healthQuery;
	private TargetProgressTracker _damageEvents;
	private PlayerStateService _playerStateWriter;
	private ITargetRegistry _targetFilter;
	private HealingDistributor _healSpreader;
	private ICommandFactory _contextBuilder;
	private INetworkEventHandler _networkEventSender;
	private IntEventSource _statusEffectRemover;

	/// <summary>
	/// Static scratch buffers are cleared and reused on every pass. Their contents hold only until
	/// the next SpreadHeal call and are shared by all instances.
	/// </summary>
	private static Dictionary<CubeData, int> _healsByCube = new Dictionary<CubeData, int>();
	private static List<FireRequest> _fireRequests = new List<FireRequest>();

	[Svelto.IoC.Inject]
	internal ButtonService ActorEvents
	{
		private get	{
			return _actorEvents;
		}
		set
		{
			_actorEvents = value;
		}
	}

	[Svelto.IoC.Inject]
	internal TargetAssignments EntityLookup
	{
		private get	{
			return _entityLookup;
		}
		set
		{
			_entityLookup = value;
		}
	}

	[Svelto.IoC.Inject]
	internal TargetIndexTable HealthQuery
	{
		private get	{
			return _healthQuery;
		}
		set
		{
			_healthQuery = value;
		}
	}

	[Svelto.IoC.Inject]
	internal TargetProgressTracker DamageEvents
	{
		private get	{
			return _damageEvents;
		}
		set
		{
			_damageEvents = value;
		}
	}

	[Svelto.IoC.Inject]
	internal PlayerStateService PlayerStateWriter
	{
		get	{
			return _playerStateWriter;
		}
		private set
		{
			_playerStateWriter = value;
		}
	}

	[Svelto.IoC.Inject]
	internal ITargetRegistry TargetFilter
	{
		private get	{
			return _targetFilter;
		}
		set
		{
			_targetFilter = value;
		}
	}

	[Svelto.IoC.Inject]
	internal HealingDistributor HealSpreader
	{
		private get	{
			return _healSpreader;
		}
		set
		{
			_healSpreader = value;
		}
	}

	[Svelto.IoC.Inject]
	internal ICommandFactory ContextBuilder
	{
		private get	{
			return _contextBuilder;
		}
		set
		{
			_contextBuilder = value;
		}
	}

	[Svelto.IoC.Inject]
	internal INetworkEventHandler NetworkEventSender
	{
		private get	{
			return _networkEventSender;
		}
		set
		{
			_networkEventSender = value;
		}
	}

	[Svelto.IoC.Inject]
	internal IntEventSource StatusEffectRemover
	{
		private get	{
			return _statusEffectRemover;
		}
		set
		{
			_statusEffectRemover = value;
		}
	}

	public void OnDependenciesInjected() {
		ActorEvents.AddHealRequestedListener(OnHealRequested);
		DamageEvents.AddPointsChangedListener(OnHealApplied);
		ActorEvents.AddTargetRemovedListener(OnTargetRemoved);
	}

	public void OnFrameworkDestroyed() {
		ActorEvents.RemoveHealRequestedListener(OnHealRequested);
		DamageEvents.RemovePointsChangedListener(OnHealApplied);
		ActorEvents.RemoveTargetRemovedListener(OnTargetRemoved);
	}

	private void OnHealRequested(int playerId, int targetId) {
		// Only player targets are handled, and other target types are ignored.
		if (TargetFilter.Contains(TargetType.Player, targetId)) {
			// If the tracker already reports the target complete, spreading is skipped and the
			// full heal is announced at once.
			if (!DamageEvents.IsComplete(targetId)) {
				PlayerStateWriter.SetHealing(targetId);
				if (EntityLookup.IsPlayerSlot(targetId)) {
					_targetIndex = HealthQuery.GetExtra(TargetType.Player, targetId);
					_targetPlayerId = targetId;
					_remainingHeal = (int)DamageEvents.GetRemaining(targetId);
					// A new request while a spread is running only updates the target fields. The
					// running cycle then continues with the new target and remaining amount
					// instead of starting a second cycle.
					if (!_isSpreading) {
						_isSpreading = true;
						SpreadHeal();
					}
				}
			} else {
				StatusEffectRemover.Raise(targetId);
				ByteSerializable message = new ByteSerializable(targetId);
				NetworkEventSender.Handle(NetworkEvents.NetworkEvent.PostFullHeal, message);
			}
		}
	}

	internal void SpreadHeal() {
		_healsByCube.Clear();
		_fireRequests.Clear();
		int amount;
		// Example: with 250000 remaining, the passes hand out 100000, 100000 and then 50000,
		// provided each pass is fully applied.
		if (_remainingHeal > _maxHealPerPass) {
			amount = _maxHealPerPass;
		} else {
			amount = _remainingHeal;
		}
		HealSpreader.DistributeHealing(TargetType.Player, _targetIndex, amount, ref _healsByCube);
		// When the distributor reports no cubes, the spread ends here and no further pass is
		// scheduled.
		if (_healsByCube.Count > 0) {
			HealSpreader.BuildHealRecords(_targetIndex, _healsByCube, _fireRequests);
			FireWeaponAtTowerMessage message = new FireWeaponAtTowerMessage(_targetIndex, _fireRequests, TargetType.Player);
			CastHealthUpdateDataCommand command = ContextBuilder.Build<CastHealthUpdateDataCommand>();
			command.Inject(message);
			command.Execute();
		} else {
			_isSpreading = false;
		}
	}

	internal void OnHealApplied(int playerId, int targetId, int amount, TargetType targetType) {
		// Events for other targets, events with a zero or negative amount, and events arriving
		// while no spread is active are all ignored.
		if (_isSpreading && amount > 0 && targetId == _targetPlayerId) {
			_remainingHeal -= amount;
			if (_remainingHeal > 0) {
				SpreadHeal();
			} else {
				_isSpreading = false;
				StatusEffectRemover.Raise(targetId);
				ByteSerializable message = new ByteSerializable(targetId);
				NetworkEventSender.Handle(NetworkEvents.NetworkEvent.PostFullHeal, message);
			}
		}
	}

	internal void OnTargetRemoved(int targetId) {
		// Further passes stop for a removed target, and the remaining amount is overwritten by the
		// next request.
		if (_isSpreading && _targetPlayerId == targetId) {
			_isSpreading = false;
		}
	}
}
