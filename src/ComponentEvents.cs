/*
 * Makes the fire timing controller of each machine's weapons and tells the listeners of every
 * controller made.
 */
using System;
using Svelto.IoC;

internal sealed class ComponentEvents
{
    Action<ControllerBase> _onCreated = delegate { };

    [Inject]
    internal IContainer Container { private get; set; }

    public void AddOnCreated(Action<ControllerBase> listener)
    {
        _onCreated += listener;
    }

    public void RemoveOnCreated(Action<ControllerBase> listener)
    {
        _onCreated -= listener;
    }

    public ControllerBase getFireTiming(Type weaponType, Simulation.FireTimingMonoBehaviour fireTiming)
    {
        // Rail guns charge and fire in turn; the other weapons follow the fire buttons.
        ControllerBase controller = weaponType == typeof(RailGun)
            ? (ControllerBase)Container.Inject(new FireTimingController(fireTiming))
            : Container.Inject(new FireController());
        _onCreated(controller);
        return controller;
    }

    /// <summary>
    /// The fire timing of a machine's secondary weapons, which starts charged.
    /// </summary>
    public ControllerBase getFireTimingChargingOffset(Type weaponType, Simulation.FireTimingMonoBehaviour fireTiming)
    {
        return getFireTiming(weaponType, fireTiming);
    }
}
