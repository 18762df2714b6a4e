/*
 * Collects level-up receivers from cubes as they are built and forwards overclocker level changes
 * to them. Cubes in the player slot add every ILevelUpReceiver component to one flat list that
 * keeps growing. Cubes of other teams store only their ElectroplateCube, CubeEnemyRadar and
 * CubeRadarJammer components, in a list keyed by team. Both event subscriptions are made in
 * OnDependenciesInjected and removed in OnFrameworkDestroyed, so the injected properties must be
 * set before the first call.
 */
using System.Collections.Generic;
using Svelto.Context;
using UnityEngine;

internal sealed class CubeLevelUpBinder : ComponentBase2, IWaitForFrameworkDestruction
{
    private EventBus viewHub;
    private TargetAssignments typeFilter;
    private OverclockerLevelEvents overclocker;
    /// <summary>
    /// Holds player-side receivers from every built cube plus those added through
    /// AddLevelUpReceiver. Nothing here removes entries.
    /// </summary>
    private List<ILevelUpReceiver> cubeInstanceCache = new List<ILevelUpReceiver>();
    private Dictionary<int, List<ILevelUpReceiver>> teamCubeInstancesCache = new Dictionary<int, List<ILevelUpReceiver>>();
    [Svelto.IoC.Inject]
    internal EventBus ViewHub
    {
        private get
        {
            return viewHub;
        }
        set
        {
            viewHub = value;
        }
    }
    [Svelto.IoC.Inject]
    internal TargetAssignments TypeFilter
    {
        private get
        {
            return typeFilter;
        }
        set
        {
            typeFilter = value;
        }
    }
    [Svelto.IoC.Inject]
    internal OverclockerLevelEvents Overclocker
    {
        private get
        {
            return overclocker;
        }
        set
        {
            overclocker = value;
        }
    }
    public void OnDependenciesInjected()
    {
        ViewHub.AddStatusListener(OnCubeBuilt);
        Overclocker.LevelChanged += OnCubeEnabled;
    }
    public void OnFrameworkDestroyed()
    {
        ViewHub.RemoveStatusListener(OnCubeBuilt);
        Overclocker.LevelChanged -= OnCubeEnabled;
    }
    /// <summary>
    /// cubeType is not consulted; every receiver in the selected cache gets the same data. A
    /// non-player team with no stored list is ignored.
    /// </summary>
    private void OnCubeEnabled(int team, uint cubeType, OverclockerLevelData data)
    {
        if (TypeFilter.IsPlayerSlot(team))
        {
            for (var i = 0; i < cubeInstanceCache.Count; i++)
            {
                cubeInstanceCache[i].LevelUp(data);
            }
        }
        else
        {
            List<ILevelUpReceiver> value;
            if (teamCubeInstancesCache.TryGetValue(team, out value))
            {
                for (var j = 0; j < value.Count; j++)
                {
                    value[j].LevelUp(data);
                }
            }
        }
    }
    private void OnCubeBuilt(CubeViewInfo view)
    {
        List<ILevelUpReceiver> list;
        if (TypeFilter.IsPlayerSlot(view.team))
        {
            // GetComponentsInChildren includes the root object's own components and, by default,
            // skips inactive ones.
            var componentsInChildren = view.cubeView.root.GetComponentsInChildren<MonoBehaviour>();
            foreach (var mb in componentsInChildren)
            {
                if (mb is ILevelUpReceiver)
                {
                    cubeInstanceCache.Add(mb as ILevelUpReceiver);
                }
            }
            return;
        }
        list = new List<ILevelUpReceiver>();
        var componentsInChildren2 = view.cubeView.root.GetComponentsInChildren<MonoBehaviour>();
        foreach (var mb2 in componentsInChildren2)
        {
            // Only these three component types are kept for non-player teams, even when other
            // components implement ILevelUpReceiver.
            if (mb2 is ElectroplateCube || mb2 is CubeEnemyRadar || mb2 is CubeRadarJammer)
            {
                list.Add(mb2 as ILevelUpReceiver);
            }
        }
        // This assignment replaces any list stored earlier for the same team.
        teamCubeInstancesCache[view.team] = list;
    }
    /// <summary>
    /// Lets a receiver join the player-side list without going through a built cube view.
    /// </summary>
    internal void AddLevelUpReceiver(ILevelUpReceiver cubeInstance)
    {
        cubeInstanceCache.Add(cubeInstance);
    }
}
