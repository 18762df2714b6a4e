/*
 * The tier of the robot being built: the division of the robot's ranking (1-based, 0 until it is
 * known). Count listeners hear the tier whenever the ranking is worked out, and at once when they
 * come after it is known. GetFlags tells whether the tier is known and whether it is the last
 * tier; SubscribeUnlockState tells a listener whether a cube type is unlocked, once the unlocked
 * items have loaded and again whenever more are unlocked. GetTierLocalizedName names a 1-based
 * tier by the tier data's names, or by its number until they have loaded.
 */
using System;
using System.Collections.Generic;
using Svelto.Context;
using Svelto.IoC;

internal sealed class RpStore : ICubeCountTracker, IWaitForFrameworkInitialization
{
    static List<string> _tierNames;

    Action<uint> _onTierChanged = delegate { };
    uint _tier;
    int _tierCount;

    [Inject]
    internal IAdvancementController Ranking { private get; set; }

    [Inject]
    internal ITierData TierData { private get; set; }

    [Inject]
    internal IUnlockedItemsData UnlockedItems { private get; set; }

    public static string GetTierLocalizedName(uint tier)
    {
        if (_tierNames != null && tier >= 1 && tier <= _tierNames.Count)
        {
            return LocalizedStringTable<LocalizationTable>.GetInstance().Localize(_tierNames[(int)tier - 1]);
        }
        return tier.ToString();
    }

    public void OnFrameworkInitialized()
    {
        TierData.RegisterOnTierDataLoaded(OnTierDataLoaded);
        Ranking.RegisterOnRobotRankingUpdated(OnRankingUpdated);
    }

    public void AddCountListener(Action<uint> listener)
    {
        _onTierChanged += listener;
        if (IsEnabled())
        {
            listener(_tier);
        }
    }

    public void RemoveCountListener(Action<uint> listener)
    {
        _onTierChanged -= listener;
    }

    public void SubscribeUnlockState(CubeTypeID cubeType, Action<bool> listener)
    {
        UnlockedItems.RunWhenUnlockedItemsLoaded = delegate
        {
            listener(UnlockedItems.IsCubeUnlocked(cubeType));
        };
        UnlockedItems.OnNodesUnlocked += delegate
        {
            listener(UnlockedItems.IsCubeUnlocked(cubeType));
        };
    }

    public void GetFlags(out bool first, out bool second)
    {
        first = IsEnabled();
        second = IsEnabled() && _tier == _tierCount;
    }

    public bool IsEnabled()
    {
        return _tier != 0;
    }

    public uint GetLevel()
    {
        return _tier;
    }

    void OnTierDataLoaded(List<float> tierRankings, List<uint> cpuMin, List<uint> cpuMax, List<string> tierNames)
    {
        _tierCount = tierRankings.Count;
        _tierNames = tierNames;
    }

    void OnRankingUpdated(float ranking, uint division)
    {
        if (division != _tier)
        {
            _tier = division;
            _onTierChanged(_tier);
        }
    }
}
