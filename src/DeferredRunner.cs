/*
 * Collects parameterless callbacks and runs all of them, in the order added, on Raise.
 */
using System;

internal sealed class DeferredRunner
{
    event Action _callbacks = () => {};

    public void AddListener(Action a)
    {
        _callbacks += a;
    }

    public void RemoveListener(Action a)
    {
        _callbacks -= a;
    }

    public void Raise()
    {
        _callbacks();
    }
}
