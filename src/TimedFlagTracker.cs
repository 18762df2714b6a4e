/*
 * Tracks tesla ram controllers by team and moves them when the injected progress tracker reports a
 * change in points. Separately, it supplies a time scale that rises from 0.1 to 1 over about one
 * second. The listener is added once dependencies are injected and removed when the framework is
 * destroyed. A delegate built from the same method and instance compares equal, so the removal
 * matches the one that was added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Svelto.Context;
using Svelto.Tasks;

sealed class TimedFlagTracker : ComponentBase2, IWaitForFrameworkDestruction
{
    bool _performZoomTask;
    float _currentTime;

    TargetProgressTracker _frameworkService;
    Dictionary<int, HashSet<TeslaRamController>> _controllersByTeam = new Dictionary<int, HashSet<TeslaRamController>>();

    [Svelto.IoC.Inject]
    internal TargetProgressTracker FrameworkService
    {
        private get { return _frameworkService; }
        set { _frameworkService = value; }
    }

    public void OnDependenciesInjected()
    {
        FrameworkService.AddPointsChangedListener(new Action<int, int, int, TargetType>(management));
    }

    public void OnFrameworkDestroyed()
    {
        FrameworkService.RemovePointsChangedListener(new Action<int, int, int, TargetType>(management));
    }
    
    void management(int map, int team, int destroyLevel, TargetType targetType)
    {
        HashSet<TeslaRamController> controllers;

        if (_controllersByTeam.TryGetValue(team, out controllers))
        {
            foreach (TeslaRamController controller in controllers)
            {
                // Negative levels retract each controller, positive levels extend it, and zero
                // leaves it alone.
                if (destroyLevel < 0)
                {
                    controller.RetractToHealth();
                }
                else if (destroyLevel > 0)
                {
                    controller.ExtendToHealth();
                }
            }
        }
    }

    public void Subscribe(int team, TeslaRamController controller)
    {
        // A HashSet ignores a controller subscribed twice for the same team.
        if (!_controllersByTeam.ContainsKey(team))
        {
            HashSet<TeslaRamController> controllers = new HashSet<TeslaRamController>();
            controllers.Add(controller);
            _controllersByTeam[team] = controllers;
        }
        else
        {
            _controllersByTeam[team].Add(controller);
        }
    }

    public void Unsubscribe(int team, TeslaRamController controller)
    {
        if (_controllersByTeam.ContainsKey(team))
        {
            // An emptied set stays in the dictionary, and an unknown team is ignored.
            _controllersByTeam[team].Remove(controller);
        }
    }

    public float GetTimeScale()
    {
        // When no ramp is running, a new one starts and full speed 1 is returned. During the ramp
        // the elapsed time is clamped, so 0.05 s gives 0.1 and 0.5 s gives 0.5.
        if (!_performZoomTask)
        {
            TaskRunner.Instance.CreateTask().Start(CountTime(), true);
            return 1f;
        }

        return Mathf.Clamp(_currentTime, 0.1f, 1f);
    }

    IEnumerator CountTime()
    {
        _performZoomTask = true;
        _currentTime = 0f;

        while (_currentTime < 1f)
        {
            yield return null;

            _currentTime += Time.deltaTime;
        }

        // Clearing the flag makes the next GetTimeScale call start a fresh ramp.
        _performZoomTask = false;
    }
}
