/*
 * Runs one fusion tower hit for a machine. First it checks that the machine is listed as a player
 * target. It then clears the pending primary effect, turns the hit results into damaged targets,
 * and hands those targets to the destruction processing. Last, it fires the weapon effect.
 */
using System.Collections.Generic;
using Svelto.Command;
using Svelto.IoC;

internal sealed class FusionTowerCommand : ICommand, IInjectableCommand
{
	private ActionData _data;
	private MachineDestructionEffects _towerUpdater;
	private ItemCalculator _targetFinder;
	private WeaponFireDispatcher _effectPlayer;
	private TimedEffectScheduler _targetingSetter;
	private TargetIndexTable _permissions;

	[Inject]
	public MachineDestructionEffects TowerUpdater
	{
		private get { return _towerUpdater; }
		set { _towerUpdater = value; }
	}

	[Inject]
	public ItemCalculator TargetFinder
	{
		private get { return _targetFinder; }
		set { _targetFinder = value; }
	}

	[Inject]
	public WeaponFireDispatcher EffectPlayer
	{
		private get { return _effectPlayer; }
		set { _effectPlayer = value; }
	}

	[Inject]
	public TimedEffectScheduler TargetingSetter
	{
		private get { return _targetingSetter; }
		set { _targetingSetter = value; }
	}

	[Inject]
	public TargetIndexTable Permissions
	{
		private get { return _permissions; }
		set { _permissions = value; }
	}

	public ICommand Inject(object data)
	{
		// A payload that is not ActionData leaves _data null, and Execute then throws on its first
		// read of it.
		_data = data as ActionData;
		return this;
	}

	public void Execute()
	{
		if (!Permissions.Contains(TargetType.Player, _data.machineId))
		{
			return;
		}
		TargetingSetter.RemovePrimaryEffect(_data, TargetType.FusionTower);
		Dictionary<int, TargetRecord> targets = TargetFinder.ApplyDamageHits(TargetType.FusionTower, _data.GetTime(), _data.machineId, _data.hitResults);
		TowerUpdater.ProcessTargets(targets, _data.machineId, _data.cubePosition, TargetType.FusionTower);
		// Only the first hit result is used, so hitResults must hold at least one entry.
		EffectPlayer.FireWeapon(TargetType.FusionTower, _data.hitResults[0], false, _data.cubePosition, _data.machineId, _data.hitPoint);
	}
}
