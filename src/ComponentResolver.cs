/*
 * The one instance of each machine set-up service of the context (sensors, tank tracks, docks,
 * anti-gravity cubes, jets, skis), made on first request and filled by the container.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class ComponentResolver
{
    readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

    [Inject]
    internal IContainer Container { private get; set; }

    public object Resolve(Type type)
    {
        object instance;
        if (!_instances.TryGetValue(type, out instance))
        {
            instance = Container.Inject(Activator.CreateInstance(type, true));
            _instances.Add(type, instance);
        }
        return instance;
    }
}
