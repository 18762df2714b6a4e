/*
 * Keeps two boolean slots and calls subscribed handlers with the slot index and new value only
 * when that slot's value changes.
 */
using System;

internal sealed class BoolArrayObserver
{
    private Action<int, bool> onStateChanged = (index, state) => { };

    private bool[] currentStates = new bool[2];

    internal void SetStates(bool[] states)
    {
        for (int j = 0; j < 2; j++)
        {
            if (currentStates[j] != states[j])
            {
                // Handlers still see the old stored value while they run, because the update comes
                // after the call.
                onStateChanged(j, states[j]);
                currentStates[j] = states[j];
            }
        }
    }

    internal void Subscribe(Action<int, bool> handler)
    {
        onStateChanged += handler;
    }

    internal void Unsubscribe(Action<int, bool> handler)
    {
        onStateChanged -= handler;
    }
}
