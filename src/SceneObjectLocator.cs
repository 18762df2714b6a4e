/*
 * Finds the objects the battle scene holds by their component type.
 */
using UnityEngine;

internal sealed class SceneObjectLocator
{
    static readonly SceneObjectLocator _instance = new SceneObjectLocator();

    public static SceneObjectLocator GetInstance()
    {
        return _instance;
    }

    public T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }
}
