/*
 * The view of the minimap: hands the minimap view and the battle camera whose heading it follows
 * to the minimap presenter as they appear, shows the map's texture on the view, and ticks the
 * presenter every frame.
 */
using System;
using Simulation;
using Svelto.ES.Legacy;
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class MinimapViewEngine : IEngine, ITickable
{
    [Inject]
    internal MinimapPresenter Presenter { private get; set; }

    public Type[] AcceptedComponents()
    {
        return new Type[] { typeof(MinimapView), typeof(SimulationCamera) };
    }

    public void Add(IComponent component)
    {
        if (component is MinimapView)
        {
            Presenter.SetMinimapView(component as MinimapView);
            Presenter.ApplyMapTexture();
        }
        else if (component is SimulationCamera)
        {
            Presenter.SetSimulationCamera(component as SimulationCamera);
        }
    }

    public void Remove(IComponent component)
    {
    }

    public void Tick(float deltaSec)
    {
        Presenter.Tick(deltaSec);
    }
}
