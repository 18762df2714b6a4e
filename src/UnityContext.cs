/*
 * Builds a composition root of type T when the object wakes and hands it every MonoBehaviour and
 * GameObject under this transform. It then tells the root when the context has finished
 * initializing and when it is destroyed.
 */
using Svelto.Context;
using UnityEngine;

/// <summary>
/// Non-generic base type shared by every UnityContext&lt;T&gt;.
/// </summary>
public class UnityContext : MonoBehaviour {}
public class UnityContext<T> : UnityContext where T : class, ICompositionRoot, IUnityContextHierarchyChangedListener, new()
{
    T compositionRoot;

    protected virtual void Awake()
    {
        BuildCompositionRoot();
    }

    void BuildCompositionRoot()
    {
        compositionRoot = new T();

        // Passing true includes inactive children, and the list also holds this component itself.
        var monobehaviours = transform.GetComponentsInChildren<MonoBehaviour>(true);
        foreach (var monobehaviour in monobehaviours)
        {
            // Entries that compare equal to null under Unity's overloaded equality are skipped.
            if (monobehaviour != null)
                compositionRoot.OnMonobehaviourAdded(monobehaviour);
        }

        var gameObjects = transform.GetComponentsInChildren<Transform>(true);
        foreach (var gameObject in gameObjects)
        {
            if (gameObject != null)
                compositionRoot.OnGameObjectAdded(gameObject.gameObject);
        }
    }

    void OnDestroy()
    {
        NotifyContextDestroyed();
    }

    void Start()
    {
        // Initialization is only scheduled in play mode.
        if (Application.isPlaying)
            StartCoroutine(RunInitialization());
    }

    System.Collections.IEnumerator RunInitialization()
    {
        // Waiting for the end of the frame lets every object's Start in this frame run before the
        // root is told the context is ready.
        yield return new WaitForEndOfFrame();
        compositionRoot.OnContextInitialized();
    }

    void NotifyContextDestroyed()
    {
        compositionRoot.OnContextDestroyed();
    }
}
