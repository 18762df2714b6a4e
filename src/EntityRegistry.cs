/*
 * Keeps entity handlers indexed by layer and then by grid position, and passes each damage event
 * from the injected distributor to the handler at the damaged cube's position. The map is built
 * and the listener added when dependencies are injected. Both are torn down on framework
 * destruction, so the other methods only work between those two calls.
 */
using System.Collections.Generic;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;
using Utility;

internal sealed class EntityRegistry : ComponentBase2, IWaitForFrameworkDestruction
{
    private Dictionary<int, Dictionary<Byte3, EntityHandler>> _handlersByLayer;

    [Inject]
    internal CubeDamageDistributor EventHub { private get; set; }

    public void OnFrameworkDestroyed()
    {
        EventHub.RemoveDamageListener(OnPlayerSpawn);

        _handlersByLayer.Clear();
    }

    public void OnDependenciesInjected()
    {
        _handlersByLayer = new Dictionary<int, Dictionary<Byte3, EntityHandler>>();

        EventHub.AddDamageListener(OnPlayerSpawn);
    }

    public void Register(int layer, EntityHandler handler)
    {
        Dictionary<Byte3, EntityHandler> dictionary = null;
        if (!_handlersByLayer.TryGetValue(layer, out dictionary))
        {
            dictionary = new Dictionary<Byte3, EntityHandler>();
            _handlersByLayer.Add(layer, dictionary);
        }

        // Add throws if a handler is already registered at the same grid position on this layer.
        dictionary.Add(handler.tjd().GridPosition, handler);
    }

    public void Unregister(int layer, EntityHandler handler)
    {
        Dictionary<Byte3, EntityHandler> dictionary = null;
        if (_handlersByLayer.TryGetValue(layer, out dictionary))
        {
            // Removal is by position, not by handler instance; an unknown layer or position is
            // ignored.
            dictionary.Remove(handler.tjd().GridPosition);
        }
    }

    internal void ReleaseLayer(int layer)
    {
        Dictionary<Byte3, EntityHandler> dictionary = null;
        if (_handlersByLayer.TryGetValue(layer, out dictionary))
        {
            foreach (EntityHandler current in dictionary.Values)
            {
                // Handlers stay in the map after this loop; only Unregister removes them.
                current.tjk();
            }
        }
    }

    void OnPlayerSpawn(int layer, CubeData cube, CubeDamageDistributor.DamageEventArgs args)
    {
        Dictionary<Byte3, EntityHandler> dictionary = null;
        if (_handlersByLayer.TryGetValue(layer, out dictionary))
        {
            EntityHandler current = null;
            // Events for layers or positions with no handler are dropped without any effect.
            if (dictionary.TryGetValue(cube.GridPosition, out current))
            {
                current.tjo(cube, args);
            }
        }
    }
}
