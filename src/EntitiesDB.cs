/*
 * The entities of the battle. An engine of the battle's composition root; it takes no components
 * yet.
 */
using System;
using Svelto.ES.Legacy;

internal sealed class EntitiesDB : IEngine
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
}
