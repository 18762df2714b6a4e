/*
 * Stand-in for the framework's Svelto.Factories contracts: a factory of game objects built from
 * prefabs, and a factory of components made by a given constructor; both hand what they build
 * to the context.
 */
using System;
using UnityEngine;

namespace Svelto.Factories
{
    public interface IGameObjectFactory
    {
        GameObject Build(string prefabName);
        GameObject Build(GameObject prefab);
        void RegisterPrefab(GameObject prefab, string prefabName, GameObject parent);
    }

    public interface IMonoBehaviourFactory
    {
        T Build<T>(Func<T> constructor) where T : MonoBehaviour;
    }
}
