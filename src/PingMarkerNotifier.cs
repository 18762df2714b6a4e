/// <summary>
/// Fans a GameObject out to every registered callback. Adding and removing listeners are
/// synchronized on the instance.
/// </summary>
internal sealed class PingMarkerNotifier
{
    /// <summary>
    /// Starts as an empty lambda, so Notify can run safely with no listeners.
    /// </summary>
    System.Action<UnityEngine.GameObject> _listeners = (UnityEngine.GameObject gameObject) => { };

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddListener(System.Action<UnityEngine.GameObject> listener)
    {
        _listeners += listener;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveListener(System.Action<UnityEngine.GameObject> listener)
    {
        _listeners -= listener;
    }

    public void Notify(UnityEngine.GameObject gameObject)
    {
        _listeners(gameObject);
    }
}
