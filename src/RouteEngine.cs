/*
 * The battle's route engine, made with the context's service request factory.
 */
using System;
using Svelto.ES.Legacy;
using Svelto.ServiceLayer;
using Svelto.Ticker;

internal sealed class RouteEngine : IEngine, ITickable
{
    readonly IServiceRequestFactory _requests;

    public RouteEngine(IServiceRequestFactory requests)
    {
        _requests = requests;
    }

    public Type[] AcceptedComponents()
    {
        return new Type[0];
    }

    public void Add(IComponent component)
    {
    }

    public void Remove(IComponent component)
    {
    }

    public void Tick(float deltaSec)
    {
    }
}
