/*
 * Tells its listeners that what the garage shows has changed behind the screens (a code was
 * redeemed, say), so that they fetch their data again.
 */
using System;

internal sealed class ScreenEventSource
{
    Action _onChanged = delegate { };

    public void Subscribe(Action listener)
    {
        _onChanged += listener;
    }

    public void Unsubscribe(Action listener)
    {
        _onChanged -= listener;
    }

    public void aazf()
    {
        _onChanged();
    }
}
