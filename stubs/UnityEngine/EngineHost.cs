/* Part of the engine stand-in (not an engine type): the scene table and the frame loop that the
   host and the tests drive. LoadScene builds a registered scene with lifecycle calls held back,
   then wakes it; Frame runs one frame of script calls, coroutines, destroys and level loads. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string loadedScene;
        static string pendingLoad;
        static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
        static bool quitRequested;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static bool QuitRequested
        {
            get { return quitRequested; }
        }

        public static string LoadedScene
        {
            get { return loadedScene; }
        }

        public static void LoadScene(string name)
        {
            Action build;
            if (name == null || !scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            DestroyGameObject(SceneObjects().FindAll(go => go.transform.parentTransform == null && !go.dontDestroyOnLoad).ToArray());
            loadedScene = name;
            List<GameObject> created = new List<GameObject>();
            List<GameObject> outerCreated = deferredObjects;
            deferredObjects = created;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                deferredObjects = outerCreated;
            }
            HashSet<GameObject> createdSet = new HashSet<GameObject>(created);
            foreach (GameObject go in created)
            {
                go.lifecycleDeferred = false;
            }
            foreach (GameObject go in created)
            {
                Transform parent = go.transform.parentTransform;
                if (parent == null || !createdSet.Contains(parent.gameObject))
                {
                    WakeTree(go, createdSet);
                }
            }
        }

        /* Awake and OnEnable for the objects of a freshly built scene, parents before children. */
        static void WakeTree(GameObject go, HashSet<GameObject> created)
        {
            if (go.destroyed)
            {
                return;
            }
            if (created.Contains(go))
            {
                foreach (Component c in new List<Component>(go.components))
                {
                    Behaviour behaviour = c as Behaviour;
                    if (behaviour != null)
                    {
                        SyncBehaviour(behaviour);
                    }
                }
            }
            foreach (Transform child in go.transform.ChildrenSnapshot())
            {
                WakeTree(child.gameObject, created);
            }
        }

        public static void Frame()
        {
            Compact();
            Time.AdvanceFrame();
            Input.AdvanceFrame();
            while (Time.NextFixedStep())
            {
                Time.inFixedStep = true;
                try
                {
                    CallStarted("FixedUpdate");
                    Coroutines.Resume(ResumePoint.AfterFixedUpdate);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            RunPendingStarts();
            CallStarted("Update");
            Coroutines.Resume(ResumePoint.AfterUpdate);
            CallStarted("LateUpdate");
            Coroutines.Resume(ResumePoint.EndOfFrame);
            ProcessDestroyQueue();
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                List<AsyncOperation> operations = new List<AsyncOperation>(pendingOperations);
                pendingLoad = null;
                pendingOperations.Clear();
                bool known = scenes.ContainsKey(name);
                LoadScene(name);
                if (known)
                {
                    foreach (AsyncOperation operation in operations)
                    {
                        operation.progress = 1f;
                        operation.isDone = true;
                    }
                }
            }
        }

        public static int RunFrames(int frames)
        {
            int ran = 0;
            while (ran < frames && !quitRequested)
            {
                Frame();
                ran++;
            }
            return ran;
        }

        public static void Reset()
        {
            DestroyGameObject(SceneObjects().FindAll(go => go.transform.parentTransform == null).ToArray());
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            Coroutines.Clear();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Application.Reset();
            Resources.Reset();
            Random.Reset();
            Input.Reset();
            quitRequested = false;
            pendingLoad = null;
            pendingOperations.Clear();
            loadedScene = null;
            deferredObjects = null;
        }

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            pendingLoad = name;
            if (operation != null)
            {
                pendingOperations.Add(operation);
            }
        }

        internal static void SetQuitRequested()
        {
            quitRequested = true;
        }

        static void RunPendingStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (!behaviour.started && behaviour.enableCalled && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    MessageTable.Send(behaviour, "Start");
                }
            }
        }

        static void CallStarted(string message)
        {
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (behaviour.started && behaviour.enableCalled && !behaviour.destroyed)
                {
                    MessageTable.Send(behaviour, message);
                }
            }
        }

        /* Sends a parameterless message to every enabled script of the active objects. */
        internal static void SendToAll(string message)
        {
            foreach (MonoBehaviour behaviour in new List<MonoBehaviour>(behaviours))
            {
                if (behaviour.enableCalled && !behaviour.destroyed)
                {
                    MessageTable.Send(behaviour, message);
                }
            }
        }
    }
}
