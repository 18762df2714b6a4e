/*
 * Counts a number of seconds down on a Svelto task coroutine. Listeners are notified each time the
 * whole-second remainder changes, and the last value is kept for GetLastSecond. Starting a new
 * countdown stops the running one. Stopping reports 0 to listeners, and framework destruction
 * stops the countdown.
 */
using System;
using System.Collections;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class CountdownTimer : IWaitForFrameworkDestruction
{
    private int _lastSecond;
    private TaskRoutine _countdownTask;
    private Action<int> _onSecond = delegate { };

    public void AddSecondListener(Action<int> listener)
    {
        _onSecond += listener;
    }

    public void RemoveSecondListener(Action<int> listener)
    {
        _onSecond -= listener;
    }

    [Inject]
    public IServiceRequestFactory RequestFactory { private get; set; }

    public void StartCountdown(long seconds)
    {
        if (_countdownTask != null)
            _countdownTask.Stop();

        _countdownTask = TaskRunner.Instance.CreateTask().Start(Countdown(seconds), true);
    }

    public int GetLastSecond()
    {
        return _lastSecond;
    }

    public void OnFrameworkDestroyed()
    {
        StopCountdown();
    }

    public void StopCountdown()
    {
        if (_countdownTask != null)
        {
            _countdownTask.Stop();
            _countdownTask = null;
            // Listeners hear 0 only when a running task is stopped, not when StopCountdown is
            // called with nothing running.
            _onSecond(0);
        }
    }

    private IEnumerator Countdown(long totalSeconds)
    {
        // Time remaining is measured against wall-clock UtcNow, so a slow frame rate does not
        // stretch the countdown.
        DateTime endTime = DateTime.UtcNow.AddSeconds(totalSeconds);

        while (true)
        {
            float remainingSeconds = (float)(endTime - DateTime.UtcNow).TotalSeconds;
            int secondsRemaining = Mathf.Max(0, Mathf.FloorToInt(remainingSeconds));
            // The _lastSecond == 0 check also fires on the first pass of a new countdown after one
            // that ended at 0. Example: 2.7 s left floors to 2, so listeners hear 2 once, then 1,
            // then 0, and the loop ends.
            if (secondsRemaining != _lastSecond || _lastSecond == 0)
            {
                _onSecond(secondsRemaining);
                _lastSecond = secondsRemaining;
            }

            if (secondsRemaining <= 0)
                yield break;

            yield return null;
        }
    }
}
