/*
 * Holds one multicast float callback. AddListener and RemoveListener change it under a lock on the
 * instance, and Broadcast calls every current listener with the value. The empty initial delegate
 * means Broadcast works with no listeners.
 */
using UnityEngine;

internal sealed class FloatBroadcaster 
{
    private System.Action<float> _listeners = delegate(float i){};

    public FloatBroadcaster()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddListener (System.Action<float> i)
    {
        _listeners += i;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveListener (System.Action<float> i)
    {
        _listeners -= i;
    }

    public void Broadcast (float i)
    {
        _listeners(i);
    }
}
