/*
 * Handles an EffectSource that describes a shot on a team base. Execute stops at once unless the
 * TargetIndexTable holds the shooter as a Player. When cubes were hit, it removes the shot's
 * primary effect, applies the hits through ItemCalculator and hands the resulting per-id
 * TargetRecord table to MachineDestructionEffects. After the permission check passes, the impact
 * is fired through WeaponFireDispatcher whether or not any cubes were hit. The private helper
 * shows an effect through ShotEffectSpawner for records that contain a zero hit count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Svelto.Command;

sealed class DispatchTeamBaseCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    private EffectSource _networkData;
    private MachineDestructionEffects _firepowerDistributionService;
    private ItemCalculator _targetDataService;
    private WeaponFireDispatcher _internalEventDispatcherService;
    private ShotEffectSpawner _networkedEventDispatcherService;
    private TimedEffectScheduler _networkShotAllocationInitService;
    private TargetIndexTable _objectRegistrationService;

    [Svelto.IoC.Inject]
    internal MachineDestructionEffects TargetingService
    {
        private get
        {
            return _firepowerDistributionService;
        }
        set
        {
            _firepowerDistributionService = value;
        }
    }

    [Svelto.IoC.Inject]
    internal ItemCalculator TeamService
    {
        private get
        {
            return _targetDataService;
        }
        set
        {
            _targetDataService = value;
        }
    }

    [Svelto.IoC.Inject]
    internal WeaponFireDispatcher ScoringService
    {
        private get
        {
            return _internalEventDispatcherService;
        }
        set
        {
            _internalEventDispatcherService = value;
        }
    }

    [Svelto.IoC.Inject]
    internal ShotEffectSpawner StatsService
    {
        private get
        {
            return _networkedEventDispatcherService;
        }
        set
        {
            _networkedEventDispatcherService = value;
        }
    }

    [Svelto.IoC.Inject]
    public TimedEffectScheduler DispatchService
    {
        private get
        {
            return _networkShotAllocationInitService;
        }
        set
        {
            _networkShotAllocationInitService = value;
        }
    }

    [Svelto.IoC.Inject]
    public TargetIndexTable PermissionService
    {
        private get
        {
            return _objectRegistrationService;
        }
        set
        {
            _objectRegistrationService = value;
        }
    }

	public Svelto.Command.ICommand Inject(System.Object value)
	{
		// Execute needs an EffectSource here; any other type leaves the field null.
		_networkData = value as EffectSource;
		
		return this;
	}
	
	public void Execute()
	{
        // The shooter id is checked as a Player entry even though every later call in this method
        // uses the TeamBase target type.
        if (!PermissionService.Contains (TargetType.Player, _networkData.shooterId))
        {
            return;
        }

        // Effect removal and damage only run when the shot actually hit cubes.
        if (_networkData.hitCubes.Count > 0)
        {
            DispatchService.RemovePrimaryEffect (_networkData, TargetType.TeamBase);

            // The hits are applied with the shot's own timestamp and shooter. The returned table
            // is keyed by int, and the helper below treats that key as a shooter id.
            Dictionary <int, TargetRecord> newNetworkShotAllocation =
            TeamService.ApplyDamageHits(TargetType.TeamBase, _networkData.GetTime(), _networkData.shooterId, _networkData.hitCubes);

            TargetingService.ProcessTargets (newNetworkShotAllocation, _networkData.shooterId, _networkData.hitCubeLocation, TargetType.TeamBase);
        }

        // Passes the target and hit locations, the machine id, the hit point and the effect and
        // sound flags straight from the network data, with false for the third argument.
        ScoringService.FireImpactAt (_networkData.targetCubeLocation, _networkData.targetMachineId, false, _networkData.hitCubeLocation, _networkData.shooterId, _networkData.hitPoint, _networkData.showEffect, _networkData.playSound, TargetType.TeamBase);
    }

    /// <summary>
    /// For each shooter entry, scans its hit counts and shows one effect at the first cube whose
    /// count is 0.
    /// </summary>
    private void _checkForZeroShotAllocationAndSetTargetFree (Dictionary <int, TargetRecord> newNetworkShotAllocation)
    {
        int shooterId;
        TargetRecord infoPerPlayer;
        foreach (KeyValuePair <int, TargetRecord> k_v in newNetworkShotAllocation)
        {
            shooterId = k_v.Key;
            infoPerPlayer = k_v.Value;

            foreach (KeyValuePair <CubeData, int> k_v2 in infoPerPlayer.hitCounts)
            {
                if (k_v2.Value == 0)
                {
                    StatsService.ShowEffect (shooterId, k_v2.Key, TargetType.TeamBase);
                    //it is enough to check only for a single target entry, since they are
                    //processed in cumulativity.

                    break;
                }
            }
        }
    }
}
