/*
 * The listeners of a battle's shared signal, added and removed under two pairs of names. Nothing
 * in the code raises the signal.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ButtonService2
{
    Action _listeners = delegate { };

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Add(Action listener)
    {
        _listeners += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Remove(Action listener)
    {
        _listeners -= listener;
    }

    public void AddListener(Action listener)
    {
        Add(listener);
    }

    public void RemoveListener(Action listener)
    {
        Remove(listener);
    }
}
