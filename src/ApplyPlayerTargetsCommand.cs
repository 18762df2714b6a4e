/*
 * Applies one EffectSource to player targets. Execute runs up to two independent branches, one for
 * _primaryCubes entries and one for _secondaryCubes entries, each clearing an effect through Preprocessor and building
 * TargetRecord maps through TargetBuilder. It then always calls FireImpactAt with a validity flag,
 * and _playSound decides which branch supplies that flag. Inject must receive an EffectSource before
 * Execute, since the as-cast yields null for anything else.
 */
using System;
using System.Collections.Generic;
using Svelto.Command;
using Svelto.IoC;

#pragma warning disable

#pragma warning restore
internal sealed class ApplyPlayerTargetsCommand : ICommand, IInjectableCommand
{
    EffectSource _effectSource;

    [Inject]
    public MachineDestructionEffects TargetAssigner { private get; set; }
    [Inject]
    public MachineCubeSystem ConditionEvaluator { private get; set; }
    [Inject]
    public ItemCalculator TargetBuilder { private get; set; }
    [Inject]
    public WeaponFireDispatcher Dispatcher { private get; set; }
    [Inject]
    public ShotEffectSpawner Notifier { private get; set; }

    [Inject]
    public TimedEffectScheduler Preprocessor { private get; set; }

    [Inject]
    public TargetIndexTable TargetProvider { private get; set; }

    public ICommand Inject(object data)
    {
        this._effectSource = data as EffectSource;

        return this;
    }

    public void Execute()
    {
        // Sources whose _shooterId is not registered for TargetType.Player are ignored entirely, and no
        // impact is fired for them.
        if (!this.TargetProvider.Contains(TargetType.Player, this._effectSource.shooterId))
            return;

        // Trace: with _playSound false, the flag is ProcessTargets' result, or false if _primaryCubes is empty.
        // With _playSound true, it is UpdateTargetGroups' result, or the ProcessTargets result if _secondaryCubes is
        // empty.
        bool isValid = false;

        if (this._effectSource.hitCubes.Count > 0)
        {
            this.Preprocessor.RemovePrimaryEffect(this._effectSource, TargetType.Player);

            Dictionary<int, TargetRecord> battleMemberData = this.TargetBuilder.ApplyDamageHits(TargetType.Player, this._effectSource.GetTime(), this._effectSource
                .shooterId,
                this._effectSource.hitCubes);

            isValid = this.TargetAssigner.ProcessTargets(battleMemberData, this._effectSource.shooterId, this._effectSource.hitCubeLocation, TargetType.Player);

            // SetupBots runs only on the _primaryCubes branch, and only when _playSound is false.
            if (!this._effectSource.playSound)
            {
                SetupBots(battleMemberData, TargetType.Player);
            }
        }

        if (this._effectSource._secondaryCubes.Count > 0)
        {
            this.Preprocessor.RemoveSecondaryEffect(this._effectSource, TargetType.Player);
            Dictionary<int, TargetRecord> newPlatoonMembers = this.TargetBuilder.ApplyHealHits(this._effectSource.shooterId, this._effectSource._secondaryCubes);

            int platoonSize = this.TargetProvider.Get(TargetType.Player, this._effectSource.shooterId);

            bool flag = this.ConditionEvaluator.UpdateTargetGroups(newPlatoonMembers, platoonSize, TargetType.Player);

            if (this._effectSource.playSound)
            {
                isValid = flag;
            }
        }

        this.Dispatcher.FireImpactAt(this._effectSource.targetCubeLocation, this._effectSource.targetMachineId, isValid, this._effectSource.hitCubeLocation, this._effectSource
            .shooterId, this._effectSource.hitPoint, this._effectSource.showEffect, this._effectSource.playSound,
            TargetType.Player);
    }

    /// <summary>
    /// For each member index, shows an effect for the first cube whose hit count is 0 and then
    /// stops, so a member gets at most one ShowEffect call. Members with no zero count get none,
    /// and members are visited in the dictionary's enumeration order.
    /// </summary>
    void SetupBots(Dictionary<int, TargetRecord> battleMemberData, TargetType targetType)
    {
        foreach (KeyValuePair<int, TargetRecord> battleMemberIndex in battleMemberData)
        {
            int playerIndex = battleMemberIndex.Key;
            TargetRecord memberModel = battleMemberIndex.Value;

            foreach (KeyValuePair<CubeData, int> memberModelDataStats in memberModel.hitCounts)
            {
                if (memberModelDataStats.Value == 0)
                {
                    this.Notifier.ShowEffect(playerIndex, memberModelDataStats.Key, targetType);
                    break;
                }
            }
        }
    }
}
