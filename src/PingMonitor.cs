/*
 * Polls network latency from the ticker about every ten seconds. Each time it reads Unity's
 * average ping to the first connection and passes it to the registered listeners.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Svelto.Context;
using Svelto.Ticker;

sealed class PingMonitor : Svelto.Context.IWaitForFrameworkInitialization, Svelto.Ticker.ITickable, Svelto.Ticker.ITickableBase
{

  System.Action<int> onPing;
  System.DateTime lastCheck;
  public PingMonitor()
  {
    this.lastCheck = System.DateTime.UtcNow;
  }

  /// <summary>
  /// Synchronized locks on the instance, so concurrent adds and removes do not interleave.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void AddPingListener(System.Action<int> listener)
  {
    this.onPing += listener;
  }

  [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
  public void RemovePingListener(System.Action<int> listener)
  {
    this.onPing -= listener;
  }

  public void OnFrameworkInitialized()
  {
  }

  public void Tick(float deltaTime)
  {
    if ((System.DateTime.UtcNow - this.lastCheck).TotalSeconds > 10)
    {
      this.MeasurePing();
      // The check time is reset even when there is no connection, so the next attempt waits
      // another ten seconds.
      this.lastCheck = System.DateTime.UtcNow;
    }
  }

  void MeasurePing()
  {
    if (UnityEngine.Network.connections.Length > 0)
    {
      int ping = UnityEngine.Network.GetAveragePing(UnityEngine.Network.connections[0]);
      if (this.onPing != null)
      {
        this.onPing(ping);
      }
    }
  }
}
