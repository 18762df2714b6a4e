using System;

internal sealed class IntEventSource
{
    private Action<int> _listeners;

    public void Subscribe(Action<int> listener)
    {
        _listeners += listener;
    }

    public void Unsubscribe(Action<int> listener)
    {
        _listeners -= listener;
    }

    public void Raise(int value)
    {
        if (_listeners != null)
        {
            _listeners.Invoke(value);
        }
    }
}
