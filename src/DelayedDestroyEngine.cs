/*
 * Defers destruction of GameObjects. Each GameObject the injected notifier reports is stamped with
 * the current time on the one held DelayedDestroyComponent. Every tick, entries from two of that
 * component's dictionaries are destroyed once destroyDelayInSeconds has passed since their stamp.
 * Add and Remove set or clear that single component, and Tick reads it with no null check, so a
 * component must have been added before ticking. Each tick also counts the component's
 * delayToRemoveInSeconds down while it is above zero.
 */
using System;
using Svelto.ES.Legacy;
using System.Collections.Generic;
using UnityEngine;
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class DelayedDestroyEngine : ComponentBase2, IEngine, ITickable, ITickableBase
{
    private DelayedDestroyComponent _iDestroyGameObjectComponent;
    private readonly List<GameObject> _objectToDelete = new List<GameObject>();
    
    [Inject]
    private GameObjectPool _gameObjectPool { get; set; }
    
    [Inject]
    private FloatBroadcaster _floatBroadcaster { get; set; }
    
    [Inject]
    private PingMarkerNotifier _removedGamePlayGameObjectService { get; set; }
    
    public void OnDependenciesInjected()
    {
        // Subscribes once injection is complete, so every GameObject later reported by the
        // notifier is queued for deletion.
        _removedGamePlayGameObjectService.AddListener((Action<GameObject>)AddGameObjectToDestroy);
    }

    public Type[] AcceptedComponents()
    {
            return new Type[1]
            {
                typeof (DelayedDestroyComponent)
            };
    }

    public void Add(IComponent component)
    {
        if (component is DelayedDestroyComponent)
            _iDestroyGameObjectComponent = component as DelayedDestroyComponent;
    }

    public void Remove(IComponent component)
    {
        if (component is DelayedDestroyComponent)
            _iDestroyGameObjectComponent = (DelayedDestroyComponent) null;
    }

    public void Tick(float deltaSec)
    {
        // The countdown stops once the value is no longer positive, but it can overshoot by one
        // step: 0.05 with deltaSec 0.1 becomes -0.05.
        if (_iDestroyGameObjectComponent.delayToRemoveInSeconds() > 0f)
            _iDestroyGameObjectComponent.delayToRemoveInSeconds(_iDestroyGameObjectComponent.delayToRemoveInSeconds() - deltaSec);
        RemovePreviouslyRemovedGameObjects();
        _checkForHidedGameObjectToRemove();
    }

    private void _checkForHidedGameObjectToRemove()
    {
        var gameObjectsToDelete = _iDestroyGameObjectComponent.gameObjectsToRemoveAfterSeconds();
        _checkForObjectsToRemove(gameObjectsToDelete);
    }

    private void RemovePreviouslyRemovedGameObjects()
    {
        Dictionary<GameObject, float> gameObjectsToRemove = _iDestroyGameObjectComponent.removePreviouslyRemovedGameObjects();
        _checkForObjectsToRemove(gameObjectsToRemove);
    }

    private void _checkForObjectsToRemove(Dictionary<GameObject, float> gameObjectsToDelete)
    {
        if (gameObjectsToDelete.Count <= 0)
            return;
        var time = Time.time;
        foreach (var keyValuePair in gameObjectsToDelete)
        {
            // An entry stamped at 10.0 with a delay of 2 is picked on the first tick where
            // Time.time is at least 12.0. Null keys, including destroyed Unity objects, are
            // skipped and stay in the dictionary.
            if (keyValuePair.Key != null && time - keyValuePair.Value >= _iDestroyGameObjectComponent.destroyDelayInSeconds())
                _objectToDelete.Add(keyValuePair.Key);
        }

        if (_objectToDelete.Count < 1)
            return;
        // Keys are collected first and removed afterwards because a dictionary cannot be modified
        // while it is being enumerated.
        for (var index = 0; index < _objectToDelete.Count; ++index)
        {
            GameObject key = _objectToDelete[index];
            gameObjectsToDelete.Remove(key);

            UnityEngine.Object.Destroy((UnityEngine.Object)key);
        }
        
        // The reused list is emptied so the next dictionary check starts with no leftovers.
        _objectToDelete.Clear();
    }

    private void AddGameObjectToDestroy(GameObject gameObject)
    {
        _iDestroyGameObjectComponent.AddGameObjectToLaterDeletion(gameObject, Time.time);
    }
}
