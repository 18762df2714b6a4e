/*
 * On injection, registers every assigned loading-screen prefab with the game object factory, keyed
 * by the prefab's own name and with this object passed as the third argument.
 */
using Svelto.Factories;
using UnityEngine;

public sealed class LoadingScreenSelector : MonoBehaviour, ComponentBase2
{
    public GameObject[] loadingScreens;
    private IGameObjectFactory _gameObjectFactory;

    [Svelto.IoC.Inject]
    internal IGameObjectFactory gameObjectFactory
    {
        private get { return _gameObjectFactory; }
        set { _gameObjectFactory = value; }
    }

    public void OnDependenciesInjected()
    {
        foreach (var loadingScreen in loadingScreens)
        {
            gameObjectFactory.RegisterPrefab(loadingScreen, loadingScreen.name, gameObject);
        }
    }

}
