/*
 * Stand-in for the framework's GameObjectFactory (Svelto.Factories): builds a copy of a prefab
 * and tells the context about every component and object in it, so that they are injected and
 * handed to the engines. A prefab registered by name is copied under the parent it was
 * registered with; any other name is loaded from the resources, and a name that loads nothing
 * gives a new empty object of that name. When a built object is destroyed, the context is told
 * of the components under it, so that the engines let them go.
 */
using System.Collections.Generic;
using Svelto.Context;
using UnityEngine;

namespace Svelto.Factories
{
    public class GameObjectFactory : IGameObjectFactory
    {
        readonly IUnityContextHierarchyChangedListener _root;
        readonly Dictionary<string, RegisteredPrefab> _prefabs = new Dictionary<string, RegisteredPrefab>();

        public GameObjectFactory(IUnityContextHierarchyChangedListener root)
        {
            _root = root;
        }

        public GameObject Build(string prefabName)
        {
            RegisteredPrefab registered;
            if (_prefabs.TryGetValue(prefabName, out registered))
            {
                GameObject built = Instantiate(registered.prefab);
                if (registered.parent != null)
                {
                    built.transform.SetParent(registered.parent.transform, false);
                }

                return Announce(built);
            }

            GameObject loaded = Resources.Load(prefabName) as GameObject;
            if (loaded != null)
            {
                return Announce(Instantiate(loaded));
            }

            return Announce(new GameObject(prefabName));
        }

        public GameObject Build(GameObject prefab)
        {
            return Announce(Instantiate(prefab));
        }

        public void RegisterPrefab(GameObject prefab, string prefabName, GameObject parent)
        {
            _prefabs[prefabName] = new RegisteredPrefab(prefab, parent);
        }

        static GameObject Instantiate(GameObject prefab)
        {
            return (GameObject)Object.Instantiate(prefab);
        }

        GameObject Announce(GameObject built)
        {
            MonoBehaviour[] components = built.GetComponentsInChildren<MonoBehaviour>(true);
            for (int i = 0; i < components.Length; i++)
            {
                if (components[i] != null)
                {
                    _root.OnMonobehaviourAdded(components[i]);
                }
            }

            Transform[] transforms = built.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < transforms.Length; i++)
            {
                if (transforms[i] != null)
                {
                    _root.OnGameObjectAdded(transforms[i].gameObject);
                }
            }

            built.AddComponent<NotifyComponentsRemoved>().root = _root;
            return built;
        }

        /* Tells the context, as the built object is destroyed, of the components under it. */
        sealed class NotifyComponentsRemoved : MonoBehaviour
        {
            public IUnityContextHierarchyChangedListener root;

            void OnDestroy()
            {
                foreach (MonoBehaviour component in GetComponentsInChildren<MonoBehaviour>(true))
                {
                    root.OnMonobehaviourRemoved(component);
                }
            }
        }

        sealed class RegisteredPrefab
        {
            public readonly GameObject prefab;
            public readonly GameObject parent;

            public RegisteredPrefab(GameObject prefab, GameObject parent)
            {
                this.prefab = prefab;
                this.parent = parent;
            }
        }
    }
}
