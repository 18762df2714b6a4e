/*
 * Applies a nano beam hit to a fusion tower. Inject stores the EffectSource, and Execute must come
 * after it. Execute drops shots whose shooter isn't registered under TargetType.Player. When cubes
 * were hit, it removes the primary effect, computes per-target hit records from the source's
 * damage and hit cubes, and passes them to ItemUpdater. It then fires the impact effect.
 */
using System.Collections.Generic;
using Svelto.Command;
using Svelto.IoC;

sealed class NanoBeamTowerHitsCommand : ICommand, IInjectableCommand
{
   EffectSource _source;
   MachineDestructionEffects _itemUpdater;
   ItemCalculator _itemCalculator;
   WeaponFireDispatcher _spawnService;
   ShotEffectSpawner _reservationService;
   TimedEffectScheduler _fusionRecorder;
   TargetIndexTable _targetRules;

   [Inject]
   public MachineDestructionEffects ItemUpdater
   {
      private get { return _itemUpdater; }
      set { _itemUpdater = value; }
   }

   [Inject]
   public ItemCalculator ItemCalculator
   {
      private get { return _itemCalculator; }
      set { _itemCalculator = value; }
   }

   [Inject]
   public WeaponFireDispatcher SpawnService
   {
      private get { return _spawnService; }
      set { _spawnService = value; }
   }

   [Inject]
   public ShotEffectSpawner ReservationService
   {
      private get { return _reservationService; }
      set { _reservationService = value; }
   }

   [Inject]
   public TimedEffectScheduler FusionRecorder
   {
      private get { return _fusionRecorder; }
      set { _fusionRecorder = value; }
   }

   [Inject]
   public TargetIndexTable TargetRules
   {
      private get { return _targetRules; }
      set { _targetRules = value; }
   }

   public ICommand Inject(object data)
   {
      // Execute reads _source without a null check, so the data passed here needs to be an
      // EffectSource.
      _source = data as EffectSource;
      return this;
   }

   public void Execute()
   {
      // Shooters not in the Player table produce neither damage nor an impact effect.
      if (!TargetRules.Contains(TargetType.Player, _source.shooterId))
      {
         return;
      }

      // With an empty hitCubes list the damage step is skipped, but the impact below still fires.
      if (_source.hitCubes.Count > 0)
      {
         FusionRecorder.RemovePrimaryEffect(_source, TargetType.FusionTower);
         // The keys of the hits dictionary are ints paired with TargetRecord values, and
         // ProcessTargets consumes them directly.
         Dictionary<int, TargetRecord> hits = ItemCalculator.CalculateHits(TargetType.FusionTower, _source.GetDamage(), _source.shooterId, _source.hitCubes);
         ItemUpdater.ProcessTargets(hits, _source.shooterId, _source.hitCubeLocation, TargetType.FusionTower);
      }

      SpawnService.FireImpactAt(_source.targetCubeLocation, _source.targetMachineId, false, _source.hitCubeLocation, _source.shooterId,
                                _source.hitPoint, _source.showEffect, _source.playSound, TargetType.FusionTower);
   }
}
