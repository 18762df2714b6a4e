/*
 * Stand-in for the framework's MonoBehaviourFactory (Svelto.Factories): makes a component with
 * the given constructor (usually an AddComponent call) and tells the context about it, so that
 * it is injected and handed to the engines.
 */
using System;
using Svelto.Context;
using UnityEngine;

namespace Svelto.Factories
{
    public class MonoBehaviourFactory : IMonoBehaviourFactory
    {
        readonly IUnityContextHierarchyChangedListener _root;

        public MonoBehaviourFactory(IUnityContextHierarchyChangedListener root)
        {
            _root = root;
        }

        public T Build<T>(Func<T> constructor) where T : MonoBehaviour
        {
            T component = constructor();
            if (component != null)
            {
                _root.OnMonobehaviourAdded(component);
            }

            return component;
        }
    }
}
