/*
 * The view of the minimap. An engine of the battle's composition root; it takes no components and
 * does no per-frame work yet.
 */
using System;
using Svelto.ES.Legacy;
using Svelto.Ticker;

internal sealed class MinimapViewEngine : IEngine, ITickable
{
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
