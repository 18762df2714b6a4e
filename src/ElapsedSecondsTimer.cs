/*
 * Counts whole seconds since the last Restart in a coroutine run by TaskRunner and notifies tick
 * listeners when the count changes. StopTimer ends the coroutine and notifies 0.
 */
using System;
using System.Collections;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class ElapsedSecondsTimer : IWaitForFrameworkDestruction
{
    private Action<int> _playerMatchDurationTimeChanged;
    private int         _timerCount;
    private TaskRoutine _timerRoutine;

    public ElapsedSecondsTimer()
    {
        this._playerMatchDurationTimeChanged = delegate
        {
        };
    }

    [Inject]
    public IServiceRequestFactory ServiceRequestFactory { private get; set; }

    public void AddTickListener(Action<int> value)
    {
        this._playerMatchDurationTimeChanged += value;
    }

    public void RemoveTickListener(Action<int> value)
    {
        this._playerMatchDurationTimeChanged -= value;
    }

    public void Restart()
    {
        // Stopping the old routine first keeps a single coroutine writing _timerCount.
        if (this._timerRoutine != null)
        {
            this._timerRoutine.Stop();
        }

        this._timerRoutine = TaskRunner.Instance.CreateTask().Start(this.onTimePassed(), true);
    }

    public int GetElapsedSeconds()
    {
        return this._timerCount;
    }

    public void OnFrameworkDestroyed()
    {
        StopTimer();
    }

    public void StopTimer()
    {
        if (this._timerRoutine != null)
        {
            this._timerRoutine.Stop();
            this._timerRoutine = null;

            // Listeners get 0 only when a routine was actually running.
            this._playerMatchDurationTimeChanged(0);
        }
    }

    IEnumerator onTimePassed()
    {
        DateTime startTime = DateTime.UtcNow;

        while (true)
        {
            // Elapsed time comes from wall-clock UtcNow, not from frame deltas.
            float elapsedSeconds = (float) (DateTime.UtcNow - startTime).TotalSeconds;
            int   wholeSeconds   = Mathf.FloorToInt(elapsedSeconds);

            // While _timerCount is 0 the listeners are notified every frame: at 0.3 s they get 0,
            // and they keep getting 0 until 1.0 s, after which 1 fires once. Restart leaves
            // _timerCount at its old value, so the first frame's 0 differs from it and fires.
            if (wholeSeconds != this._timerCount || this._timerCount == 0)
            {
                this._playerMatchDurationTimeChanged(wholeSeconds);
                this._timerCount = wholeSeconds;
            }

            yield return null;
        }
    }
}
