/*
 * Stand-in for the framework's Svelto.Context contracts: the composition root that a
 * UnityContext builds, the listener it tells about the objects under it, the notifier that
 * tells listeners when the framework has started or is being torn down, and those listeners.
 */
using UnityEngine;

namespace Svelto.Context
{
    public interface ICompositionRoot
    {
        void OnContextInitialized();
        void OnContextDestroyed();
    }

    public interface IUnityContextHierarchyChangedListener
    {
        void OnMonobehaviourAdded(MonoBehaviour component);
        void OnMonobehaviourRemoved(MonoBehaviour component);
        void OnGameObjectAdded(GameObject entity);
        void OnGameObjectRemoved(GameObject entity);
    }

    public interface IWaitForFrameworkInitialization
    {
        void OnFrameworkInitialized();
    }

    public interface IWaitForFrameworkDestruction
    {
        void OnFrameworkDestroyed();
    }

    public interface IContextNotifer
    {
        void NotifyFrameworkInitialized();
        void NotifyFrameworkDeinitialized();
        void AddFrameworkInitializationListener(IWaitForFrameworkInitialization listener);
        void AddFrameworkDestructionListener(IWaitForFrameworkDestruction listener);
    }
}
