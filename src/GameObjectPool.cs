/*
 * Keeps objects for reuse, one pool a key: a prefab's pools are keyed by its name, other pools by
 * a name and a number. Preallocate fills a pool ahead of need; Use takes an object out of its pool
 * (switching it back on) or makes a new one and hands it to onCreate first; Recycle puts an
 * object back into the pool it came from (or the one named after it), switched off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class GameObjectPool
{
    readonly Dictionary<string, Stack<GameObject>> pools = new Dictionary<string, Stack<GameObject>>();
    readonly Dictionary<GameObject, string> keysOfObjects = new Dictionary<GameObject, string>();

    static string Key(string name, int poolId)
    {
        return name + "#" + poolId;
    }

    Stack<GameObject> Pool(string key)
    {
        Stack<GameObject> pool;
        if (!pools.TryGetValue(key, out pool))
        {
            pool = new Stack<GameObject>();
            pools[key] = pool;
        }
        return pool;
    }

    GameObject Create(string key, Func<GameObject> make, Action<GameObject> onCreate)
    {
        GameObject created = make();
        keysOfObjects[created] = key;
        if (onCreate != null)
        {
            onCreate(created);
        }
        return created;
    }

    void Fill(string key, int count, Func<GameObject> make, Action<GameObject> onCreate)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject created = Create(key, make, onCreate);
            created.SetActive(false);
            Pool(key).Push(created);
        }
    }

    GameObject Take(string key, Func<GameObject> make, Transform parent, Action<GameObject> onCreate)
    {
        Stack<GameObject> pool = Pool(key);
        GameObject taken = null;
        while (taken == null && pool.Count > 0)
        {
            taken = pool.Pop();
        }
        if (taken == null)
        {
            taken = Create(key, make, onCreate);
        }
        else
        {
            taken.SetActive(true);
        }
        if (parent != null)
        {
            taken.transform.parent = parent;
        }
        return taken;
    }

    public void Preallocate(GameObject prefab, int count, Action<GameObject> onCreate = null)
    {
        Fill(Key(prefab.name, 0), count, () => UnityEngine.Object.Instantiate(prefab), onCreate);
    }

    public void Preallocate(string name, int poolId, int count, Action<GameObject> onCreate)
    {
        Fill(Key(name, poolId), count, () => new GameObject(name), onCreate);
    }

    public GameObject Use(GameObject prefab, Transform parent = null, Action<GameObject> onCreate = null)
    {
        return Take(Key(prefab.name, 0), () => UnityEngine.Object.Instantiate(prefab), parent, onCreate);
    }

    public GameObject Use(string name, int poolId, Transform parent, Action<GameObject> onCreate)
    {
        return Take(Key(name, poolId), () => new GameObject(name), parent, onCreate);
    }

    public void Recycle(GameObject pooled, int poolId = 0, bool deactivate = true)
    {
        string key;
        if (!keysOfObjects.TryGetValue(pooled, out key))
        {
            key = Key(pooled.name, poolId);
            keysOfObjects[pooled] = key;
        }
        if (deactivate)
        {
            pooled.SetActive(false);
        }
        Pool(key).Push(pooled);
    }
}
