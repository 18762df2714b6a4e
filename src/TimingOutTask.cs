/*
 * A task that waits the given number of seconds and then calls its action once.
 */
using System;
using System.Collections;
using UnityEngine;

internal sealed class TimingOutTask : IEnumerable
{
    readonly float _seconds;
    readonly Action _onTimeout;

    public TimingOutTask(float seconds, Action onTimeout)
    {
        _seconds = seconds;
        _onTimeout = onTimeout;
    }

    public IEnumerator GetEnumerator()
    {
        float end = Time.time + _seconds;
        while (Time.time < end)
        {
            yield return null;
        }
        _onTimeout();
    }
}
