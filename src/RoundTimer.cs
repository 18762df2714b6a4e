/*
 * Coordinates a round's timing with a CallbackScheduler, a DelayedCallbackScheduler and the
 * injected game clock. Most Add/Remove methods forward listeners to one of the two schedulers,
 * while the Action fields are this class's own events. StartRound, DispatchTick, ProcessResults
 * and Resume form the round cycle. isReady turns false while a tick's batch is pending and true
 * again on stop or Resume. UpdateTimerFromClock, registered with FrameworkLifecycle after
 * injection, resets the countdown from totalDuration and the game clock.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Utility;
using Svelto.Context;
using Svelto.Ticker;

sealed class RoundTimer : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction
{

  CallbackScheduler callbackScheduler;
  DelayedCallbackScheduler delayedScheduler;
  DecayTimer gameClock;
  ButtonService2 frameworkLifecycle;
  [Svelto.IoC.Inject]
  internal DecayTimer GameClock
  {
    private get
    {
      return this.gameClock;
    }
    set
    {
      this.gameClock = value;
    }
  }

  [Svelto.IoC.Inject]
  internal ButtonService2 FrameworkLifecycle
  {
    private get
    {
      return this.frameworkLifecycle;
    }
    set
    {
      this.frameworkLifecycle = value;
    }
  }

  /// <summary>
  /// isReady starts true and is public, so it can be read or written without going through
  /// CheckReady.
  /// </summary>
  public bool isReady;
  bool stopRequested;
  /// <summary>
  /// Number of results already reported; ProcessResults uses it to work out how many are new.
  /// </summary>
  int lastResultCount;
  System.Action<int> onTick;
  System.Action onStart;
  System.Action onResume;
  System.Action onComplete;
  System.Action<Svelto.DataStructures.FasterList<bool>, int> onProgress;
  int warmupDuration;
  int intervalDuration;
  int batchSize;
  int totalDuration;
  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void AddTickHandler(System.Action<int> handler)
  {
    this.onTick += handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void RemoveTickHandler(System.Action<int> handler)
  {
    this.onTick -= handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void AddStartHandler(System.Action handler)
  {
    this.onStart += handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void RemoveStartHandler(System.Action handler)
  {
    this.onStart -= handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void AddResumeHandler(System.Action handler)
  {
    this.onResume += handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void RemoveResumeHandler(System.Action handler)
  {
    this.onResume -= handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void RemoveCompleteHandler(System.Action handler)
  {
    this.onComplete -= handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void AddCompleteHandler(System.Action handler)
  {
    this.onComplete += handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void AddProgressHandler(System.Action<Svelto.DataStructures.FasterList<bool>, int> handler)
  {
    this.onProgress += handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void RemoveProgressHandler(System.Action<Svelto.DataStructures.FasterList<bool>, int> handler)
  {
    this.onProgress -= handler;
  }

  public int GetWarmupDuration()
  {
    return this.warmupDuration;
  }

  void SetWarmupDuration(int value)
  {
    this.warmupDuration = value;
  }

  public int GetIntervalDuration()
  {
    return this.intervalDuration;
  }

  void SetIntervalDuration(int value)
  {
    this.intervalDuration = value;
  }

  public int GetBatchSize()
  {
    return this.batchSize;
  }

  void SetBatchSize(int value)
  {
    this.batchSize = value;
  }

  public int GetTotalDuration()
  {
    return this.totalDuration;
  }

  void SetTotalDuration(int value)
  {
    this.totalDuration = value;
  }

  public RoundTimer()
  {
    this.callbackScheduler = new CallbackScheduler();
    this.delayedScheduler = new DelayedCallbackScheduler();
    this.isReady = true;
    // Each event starts with an empty handler that the Remove methods never take out, so the
    // unguarded invocations below never meet a null delegate.
    this.onTick = new System.Action<int>((int tick) => {});
    this.onStart = new System.Action(() => {});
    this.onResume = new System.Action(() => {});
    this.onComplete = new System.Action(() => {});
    this.onProgress = new System.Action<Svelto.DataStructures.FasterList<bool>, int>((Svelto.DataStructures.FasterList<bool> results, int newCount) => {});
  }

  public void OnDependenciesInjected()
  {
    this.FrameworkLifecycle.Add(this.UpdateTimerFromClock);
    // Defaults used until Configure replaces them: warmup 300, interval 30, batch size 20, total
    // 300.
    this.SetWarmupDuration(300);
    this.SetIntervalDuration(30);
    this.SetBatchSize(20);
    this.SetTotalDuration(300);
  }

  public void OnFrameworkDestroyed()
  {
    this.FrameworkLifecycle.Remove(this.UpdateTimerFromClock);
  }

  public void AddFrameCallback(System.Action callback)
  {
    this.callbackScheduler.AddSecondListener(callback);
  }

  public void RemoveFrameCallback(System.Action callback)
  {
    this.callbackScheduler.RemoveSecondListener(callback);
  }

  public void AddFrameIntCallback(System.Action<int> callback)
  {
    this.callbackScheduler.AddSecondsLeftListener(callback);
  }

  public void AddTimeCallback(System.Action callback)
  {
    this.delayedScheduler.AddExpiredListener(callback);
  }

  public void AddTimeDoubleCallback(System.Action<double> callback)
  {
    this.delayedScheduler.AddUpdatedListener(callback);
  }

  public void AddOnEndCallback(System.Action callback)
  {
    this.callbackScheduler.AddEndListener(callback);
  }

  public void RemoveOnEndCallback(System.Action callback)
  {
    this.callbackScheduler.RemoveEndListener(callback);
  }

  public void AddOnEndIntCallback(System.Action<int> callback)
  {
    this.callbackScheduler.AddEndDurationListener(callback);
  }

  public void RemoveTimeCallback(System.Action callback)
  {
    this.delayedScheduler.RemoveExpiredListener(callback);
  }

  public void RemoveTimeDoubleCallback(System.Action<double> callback)
  {
    this.delayedScheduler.RemoveUpdatedListener(callback);
  }

  public void SetTimer(float seconds)
  {
    this.callbackScheduler.StartCountdown(seconds);
  }

  public void ProcessBatch()
  {
    this.delayedScheduler.aaua(this.GetBatchSize());
  }

  public int GetFrameCount()
  {
    return this.callbackScheduler.ofb();
  }

  public void Configure(int warmup, int interval, int batch, int total)
  {
    this.SetWarmupDuration(warmup);
    this.SetIntervalDuration(interval);
    this.SetBatchSize(batch);
    this.SetTotalDuration(total);
    // When the game clock has already started, the countdown is recomputed at once from the new
    // total.
    if (this.GameClock.GetGameTime() > 0)
    {
      this.UpdateTimerFromClock();
    }
  }

  public void RequestStop()
  {
    this.stopRequested = true;
  }

  public void DispatchTick(int tick)
  {
    // Tick listeners run before the scheduler step and before the stop check, so they also see the
    // final tick.
    this.onTick(tick);
    this.callbackScheduler.oey();
    // A pending stop ends the cycle: the timer is marked ready and completion fires. Otherwise it
    // is marked not ready and ProcessBatch passes the batch size to the delayed scheduler.
    if (this.stopRequested)
    {
      this.isReady = true;
      this.onComplete();
    }
    else
    {
      this.isReady = false;
      this.ProcessBatch();
    }
  }

  public void StartRound(float elapsed, int duration)
  {
    this.onStart();
    this.lastResultCount = 0;
    this.delayedScheduler.aaub();
    // Subtracts the time already gone since elapsed: a duration of 60, game time 25 and elapsed 10
    // give 60 - 15 = 45 seconds.
    float remaining = duration - (this.GameClock.GetGameTime() - elapsed);
    // If duration does not exceed GetFrameCount(), the countdown is set to that count instead of
    // the computed remaining time.
    if (duration > this.GetFrameCount())
    {
      this.SetTimer(remaining);
    }
    else
    {
      this.SetTimer(this.GetFrameCount());
    }

    // stopRequested is cleared only after the timer is set, so a RequestStop made before
    // StartRound is dropped.
    this.stopRequested = false;
  }

  public void ProcessResults(Svelto.DataStructures.FasterList<bool> results)
  {
    // Reports only the growth since the last call: with 5 results seen before and 8 now, newCount
    // is 3 and 8 is remembered. StartRound resets this baseline to 0.
    int newCount = results.Count - this.lastResultCount;
    this.lastResultCount = results.Count;
    this.onProgress(results, newCount);
  }

  public void Resume()
  {
    this.isReady = true;
    this.delayedScheduler.aauc();
    this.onResume();
  }

  public bool CheckReady()
  {
    return this.isReady;
  }

  public void SetTimerSpeed(float speed)
  {
    this.callbackScheduler.ofa(speed);
  }

  public void SetDelayedSpeed(float speed)
  {
    this.delayedScheduler.aaud(speed);
  }

  void UpdateTimerFromClock()
  {
    // Rounds game time up before subtracting: a total of 300 and game time 12.3 give 300 - 13 =
    // 287 seconds. Once nothing remains, the countdown is set to 1 second rather than 0 or a
    // negative value.
    int remaining = this.GetTotalDuration() - (int)System.Math.Ceiling((double)this.GameClock.GetGameTime());
    if (remaining > 0)
    {
      this.SetTimer((float)remaining);
    }
    else
    {
      this.SetTimer(1f);
    }
  }
}
