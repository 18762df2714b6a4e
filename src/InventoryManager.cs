/*
 * The battle's inventory engine: it is given the game object factory its items are built with.
 */
using System;
using Svelto.ES.Legacy;
using Svelto.Factories;

internal sealed class InventoryManager : IEngine
{
    IGameObjectFactory _factory;

    public void Initialize(IGameObjectFactory factory)
    {
        _factory = factory;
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
}
