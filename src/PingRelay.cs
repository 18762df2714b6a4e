/*
 * Event hub for pings: listeners subscribe through the Synchronized add and remove methods, and
 * RaisePing forwards the target, ping type and player id to every one of them. The initial empty
 * delegate lets RaisePing run without a null check.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

internal sealed class PingRelay
{
	private Action<GameObject, Simulation.PingType, int> onPing = delegate
	{
	};

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddPingListener(Action<GameObject, Simulation.PingType, int> action)
	{
		onPing = (Action<GameObject, Simulation.PingType, int>)Delegate.Combine(onPing, action);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemovePingListener(Action<GameObject, Simulation.PingType, int> action)
	{
		onPing = (Action<GameObject, Simulation.PingType, int>)Delegate.Remove(onPing, action);
	}

	public void RaisePing(GameObject target, Simulation.PingType pingType, int playerId)
	{
		onPing(target, pingType, playerId);
	}
}
