/*
 * Stand-in for the framework's legacy entity system (Svelto.ES.Legacy): engines say which
 * component types they accept; the engines root hands every component added to it to each
 * engine that accepts one of its types (including engines added after the component), and takes
 * it back from them when the component is removed.
 */
using System;
using System.Collections.Generic;

namespace Svelto.ES.Legacy
{
    public interface IComponent
    {
    }

    public interface IEngine
    {
        Type[] AcceptedComponents();
        void Add(IComponent component);
        void Remove(IComponent component);
    }

    public interface IEnginesRoot
    {
        void AddEngine(IEngine engine);
        void AddComponent(IComponent component);
        void RemoveComponent(IComponent component);
    }

    public class EnginesRoot : IEnginesRoot
    {
        readonly List<IEngine> _engines = new List<IEngine>();
        readonly List<IComponent> _components = new List<IComponent>();
        readonly Dictionary<IComponent, List<IEngine>> _takenBy = new Dictionary<IComponent, List<IEngine>>(ReferenceEqualityComparer.Instance);

        public void AddEngine(IEngine engine)
        {
            if (engine == null || _engines.Contains(engine))
            {
                return;
            }

            _engines.Add(engine);

            IComponent[] components = _components.ToArray();
            for (int i = 0; i < components.Length; i++)
            {
                if (_takenBy.ContainsKey(components[i]))
                {
                    Offer(components[i], engine);
                }
            }
        }

        public void AddComponent(IComponent component)
        {
            if (component == null || _takenBy.ContainsKey(component))
            {
                return;
            }

            _components.Add(component);
            _takenBy[component] = new List<IEngine>();

            IEngine[] engines = _engines.ToArray();
            for (int i = 0; i < engines.Length; i++)
            {
                Offer(component, engines[i]);
            }
        }

        public void RemoveComponent(IComponent component)
        {
            List<IEngine> engines;
            if (component == null || _takenBy.TryGetValue(component, out engines) == false)
            {
                return;
            }

            _takenBy.Remove(component);
            _components.Remove(component);

            for (int i = 0; i < engines.Count; i++)
            {
                engines[i].Remove(component);
            }
        }

        void Offer(IComponent component, IEngine engine)
        {
            Type[] accepted = engine.AcceptedComponents();
            if (accepted == null)
            {
                return;
            }

            Type componentType = component.GetType();
            for (int i = 0; i < accepted.Length; i++)
            {
                if (accepted[i] != null && accepted[i].IsAssignableFrom(componentType))
                {
                    _takenBy[component].Add(engine);
                    engine.Add(component);

                    return;
                }
            }
        }
    }
}
