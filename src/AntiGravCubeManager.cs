/*
 * The alignment rectifier cubes of the local machine. While one of them is active (its pulse is
 * charging), each physics step lets it push the machine up and right it, and the managers of the
 * machine's movement parts hold their parts still from the first active step until none is
 * active any more.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class AntiGravCubeManager : IPhysicallyTickable
{
    static readonly Type[] MovementManagers = { typeof(MachineSensorSetup), typeof(TankTrackController), typeof(DockBinder), typeof(CubeJetCoordinator), typeof(Simulation.SkiManager) };

    readonly List<CubeHAR> _rectifiers = new List<CubeHAR>();
    bool _rectifying;

    [Inject]
    internal ComponentResolver Components { private get; set; }

    [Inject]
    internal AerofoilController Aerofoils { private get; set; }

    public void InitialiseMachineAntiGravCubes(GameObject machine, ITicker ticker)
    {
        CubeHAR[] rectifiers = machine.GetComponentsInChildren<CubeHAR>();
        if (rectifiers.Length == 0)
        {
            return;
        }
        _rectifiers.AddRange(rectifiers);
        ticker.Add(this);
    }

    public void PhysicsTick(float deltaSec)
    {
        _rectifiers.RemoveAll(rectifier => rectifier == null);
        bool active = false;
        for (int i = 0; i < _rectifiers.Count; i++)
        {
            CubeHAR rectifier = _rectifiers[i];
            if (rectifier.isActive && rectifier.gameObject.activeInHierarchy && rectifier.Body != null)
            {
                rectifier.ApplyForces(true);
                active = true;
            }
        }
        if (active != _rectifying)
        {
            _rectifying = active;
            NotifyManagers(active);
        }
    }

    void NotifyManagers(bool started)
    {
        List<CubeHoverBladeBase> managers = new List<CubeHoverBladeBase>();
        for (int i = 0; i < MovementManagers.Length; i++)
        {
            managers.Add(Components.Resolve(MovementManagers[i]) as CubeHoverBladeBase);
        }
        managers.Add(Aerofoils);
        foreach (CubeHoverBladeBase manager in managers)
        {
            if (started)
            {
                manager.AlignmentRectifierStarted();
            }
            else
            {
                manager.AlignmentRectifierEnded();
            }
        }
    }
}
