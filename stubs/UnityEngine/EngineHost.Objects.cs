/* Part of the engine stand-in: the live scene objects and their scripts, the lifecycle calls
   that follow activation and enabling, destruction (at once or at the end of the frame) and the
   engine's Find helpers. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static List<GameObject> deferredObjects;
        static int nextCreationIndex;
        static int cloning;

        internal static void RegisterGameObject(GameObject go)
        {
            if (go.isAsset)
            {
                return;
            }
            go.creationIndex = nextCreationIndex++;
            objects.Add(go);
            if (deferredObjects != null)
            {
                go.lifecycleDeferred = true;
                deferredObjects.Add(go);
            }
        }

        internal static void RegisterComponent(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && !component.gameObject.isAsset)
            {
                behaviours.Add(behaviour);
            }
        }

        /* The live scene objects in creation order (a copy, safe to change the scene while
           walking it). */
        internal static List<GameObject> SceneObjects()
        {
            return objects.FindAll(go => !go.destroyed);
        }

        static void Compact()
        {
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        /* Brings a script in line with its object's state: Awake once the object is active,
           then OnEnable or OnDisable as it becomes active and enabled or stops being so (an
           Animation then plays its default clip). */
        internal static void SyncBehaviour(Behaviour behaviour)
        {
            GameObject go = behaviour.gameObject;
            if (behaviour.destroyed || go == null || go.isAsset || go.lifecycleDeferred || cloning > 0)
            {
                return;
            }
            MonoBehaviour script = behaviour as MonoBehaviour;
            if (!behaviour.awoken && go.activeInHierarchy)
            {
                behaviour.awoken = true;
                if (script != null)
                {
                    MessageTable.Send(script, "Awake");
                }
                if (behaviour.destroyed)
                {
                    return;
                }
            }
            bool wanted = behaviour.awoken && behaviour.enabled && go.activeInHierarchy;
            if (wanted && !behaviour.enableCalled)
            {
                behaviour.enableCalled = true;
                if (script != null)
                {
                    MessageTable.Send(script, "OnEnable");
                }
                Animation animation = behaviour as Animation;
                if (animation != null)
                {
                    animation.Play();
                }
            }
            else if (!wanted && behaviour.enableCalled)
            {
                behaviour.enableCalled = false;
                if (script != null)
                {
                    MessageTable.Send(script, "OnDisable");
                }
            }
        }

        /* Syncs every script under an object whose activation (or parent) changed, and stops
           the coroutines of the objects that became inactive. */
        internal static void SyncTree(GameObject root)
        {
            if (root.isAsset || cloning > 0)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                if (!go.activeInHierarchy)
                {
                    Coroutines.StopAll(go);
                }
                foreach (Component c in new List<Component>(go.components))
                {
                    Behaviour behaviour = c as Behaviour;
                    if (behaviour != null)
                    {
                        SyncBehaviour(behaviour);
                    }
                }
            }
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.gameObject, tree);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        static void ProcessDestroyQueue()
        {
            bool any = true;
            while (any)
            {
                any = false;
                for (int i = 0; i < destroyQueue.Count; i++)
                {
                    if (destroyQueue[i].Value <= Time.time)
                    {
                        Object obj = destroyQueue[i].Key;
                        destroyQueue.RemoveAt(i);
                        DestroyNow(obj);
                        any = true;
                        break;
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (!go.destroying)
                {
                    DestroyGameObject(go);
                }
                return;
            }
            Component component = obj as Component;
            if (component == null)
            {
                obj.destroyed = true;
                return;
            }
            if (component is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + component.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            Behaviour behaviour = component as Behaviour;
            MonoBehaviour script = component as MonoBehaviour;
            if (behaviour != null && behaviour.enableCalled)
            {
                behaviour.enableCalled = false;
                if (script != null)
                {
                    MessageTable.Send(script, "OnDisable");
                }
            }
            if (script != null)
            {
                Coroutines.StopAll(script);
                if (script.awoken)
                {
                    MessageTable.Send(script, "OnDestroy");
                }
            }
            component.destroyed = true;
            if (component.gameObject != null)
            {
                component.gameObject.components.Remove(component);
            }
        }

        /* Destroys objects with all under them: OnDisable on every script of them all first, then
           OnDestroy, as the engine does when it unloads a scene. */
        static void DestroyGameObject(params GameObject[] roots)
        {
            List<GameObject> tree = new List<GameObject>();
            foreach (GameObject root in roots)
            {
                CollectTree(root, tree);
            }
            foreach (GameObject go in tree)
            {
                go.destroying = true;
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in new List<Component>(go.components))
                {
                    Behaviour behaviour = c as Behaviour;
                    if (behaviour != null && behaviour.enableCalled && !behaviour.destroyed)
                    {
                        behaviour.enableCalled = false;
                        MonoBehaviour script = behaviour as MonoBehaviour;
                        if (script != null)
                        {
                            MessageTable.Send(script, "OnDisable");
                        }
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                Coroutines.StopAll(go);
                foreach (Component c in new List<Component>(go.components))
                {
                    MonoBehaviour script = c as MonoBehaviour;
                    if (script != null && script.awoken && !script.destroyed)
                    {
                        MessageTable.Send(script, "OnDestroy");
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                Coroutines.StopAll(go);
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            foreach (GameObject root in roots)
            {
                Transform parent = root.transform.parentTransform;
                if (parent != null)
                {
                    parent.children.Remove(root.transform);
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in new List<Component>(go.components))
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        /* GameObject.Find: an active object by name, or by a path of names ("a/b", "/root/b"). */
        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            string path = rootOnly ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in SceneObjects())
            {
                if (go.name != first || !go.activeInHierarchy || (rootOnly && go.transform.parentTransform != null))
                {
                    continue;
                }
                if (slash < 0)
                {
                    return go;
                }
                Transform found = go.transform.Find(path.Substring(slash + 1));
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool received = false;
            if (!go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in new List<Component>(go.components))
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (script != null && !script.destroyed && MessageTable.SendWithValue(script, methodName, value))
                {
                    received = true;
                }
            }
            return received;
        }
    }
}
