/*
 * Contract that reports a count and per-cube-type unlock state to registered callbacks, and
 * answers flag, enabled and level queries.
 */
#region Using Directives

using System;

#endregion


internal interface ICubeCountTracker
{
	void AddCountListener(Action<uint> listener);
	void RemoveCountListener(Action<uint> listener);
	void SubscribeUnlockState(CubeTypeID cubeType, Action<bool> listener);
	void GetFlags(out bool first, out bool second);
	bool IsEnabled();
	uint GetLevel();
}
