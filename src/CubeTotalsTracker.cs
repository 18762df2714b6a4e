/*
 * The ranking of the robot being built: the sum of the robot ratings of its cubes, kept as cubes
 * are added and removed, and worked out again from all the cubes in the robot when a robot has
 * been loaded (the loading adds its cubes without events). Its division is the 1-based tier whose
 * ranking bound (the tier data's first list) the ranking does not pass, the last tier when it
 * passes them all, 0 until the tier data has loaded. Listeners hear both whenever the ranking is
 * worked out or changes (not when the tier data loads: the garage's slots may not be loaded then).
 */
using System;
using System.Collections.Generic;
using Svelto.Context;
using Svelto.IoC;

internal sealed class CubeTotalsTracker : IAdvancementController, IWaitForFrameworkInitialization
{
    Action<float, uint> _onRankingUpdated = delegate { };
    List<float> _tierRankings;
    float _ranking;

    [Inject]
    internal ChunkStorage CubePlacements { private get; set; }

    [Inject]
    internal ITierData TierData { private get; set; }

    public void OnFrameworkInitialized()
    {
        TierData.RegisterOnTierDataLoaded(OnTierDataLoaded);
        CubePlacements.RegisterCubeAddedListener(OnCubeAdded);
        CubePlacements.RegisterCubeRemovedListener(OnCubeRemoved);
    }

    public void RegisterOnRobotRankingUpdated(Action<float, uint> listener)
    {
        _onRankingUpdated += listener;
    }

    public void UnregisterOnRobotRankingUpdated(Action<float, uint> listener)
    {
        _onRankingUpdated -= listener;
    }

    public void RecalculateRanking()
    {
        float ranking = 0f;
        foreach (CubeData cube in CubePlacements.GetAllCubes())
        {
            ranking += cube.GetPersistentData().robotRating;
        }
        _ranking = ranking;
        NotifyRanking();
    }

    void OnTierDataLoaded(List<float> tierRankings, List<uint> cpuMin, List<uint> cpuMax, List<string> tierNames)
    {
        _tierRankings = tierRankings;
    }

    void OnCubeAdded(Byte3 position, Cube cube)
    {
        if (cube != null)
        {
            _ranking += cube.GetCubeData().GetPersistentData().robotRating;
            NotifyRanking();
        }
    }

    void OnCubeRemoved(Byte3 position, Cube cube)
    {
        if (cube != null)
        {
            _ranking -= cube.GetCubeData().GetPersistentData().robotRating;
            NotifyRanking();
        }
    }

    uint GetDivision()
    {
        if (_tierRankings == null || _tierRankings.Count == 0)
        {
            return 0;
        }
        for (int i = 0; i < _tierRankings.Count; i++)
        {
            if (_ranking <= _tierRankings[i])
            {
                return (uint)(i + 1);
            }
        }
        return (uint)_tierRankings.Count;
    }

    void NotifyRanking()
    {
        _onRankingUpdated(_ranking, GetDivision());
    }
}
