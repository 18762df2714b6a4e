/*
 * Per-entity store of target-lock settings and per-target bookkeeping, with accessors that contain
 * no logic of their own. Four dictionaries keyed by target GameObject hold lock times, hit counts,
 * last-seen times and weights. Each dictionary has its own Add and Remove, so callers must keep
 * them consistent with one another. Defaults are two hits required, three targets, and ten-second
 * lock and forget durations.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class TargetTrackingData : DelayedDestroyComponent, Svelto.ES.Legacy.IComponent
{
	/// <summary>
	/// Changed only through SetTrackedCount; it is not derived from the dictionaries.
	/// </summary>
	private int _trackedCount;
	private float _elapsedTime;
	private int _requiredHits = 2;
	private int _maxTargets = 3;
	private float _lockDuration = 10f;
	private float _forgetDuration = 10f;
	private Dictionary<GameObject, float> _lockTimes = new Dictionary<GameObject, float>();
	private Dictionary<GameObject, int> _hitCounts = new Dictionary<GameObject, int>();
	private Dictionary<GameObject, float> _lastSeenTimes = new Dictionary<GameObject, float>();
	private Dictionary<GameObject, float> _targetWeights = new Dictionary<GameObject, float>();

	public int GetRequiredHits()
	{
		return _requiredHits;
	}

	/// <summary>
	/// There is no setter, so this stays at its initial 3.
	/// </summary>
	public int GetMaxTargets()
	{
		return _maxTargets;
	}

	public int GetTrackedCount()
	{
		return _trackedCount;
	}

	public float GetLockDuration()
	{
		return _lockDuration;
	}

	public float GetForgetDuration()
	{
		return _forgetDuration;
	}

	public float GetElapsedTime()
	{
		return _elapsedTime;
	}

	/// <summary>
	/// Returns the live dictionary, so callers can modify it directly without the Add and Remove
	/// methods.
	/// </summary>
	public Dictionary<GameObject, float> GetLockTimes()
	{
		return _lockTimes;
	}

	public Dictionary<GameObject, int> GetHitCounts()
	{
		return _hitCounts;
	}

	public Dictionary<GameObject, float> GetLastSeenTimes()
	{
		return _lastSeenTimes;
	}

	public Dictionary<GameObject, float> GetTargetWeights()
	{
		return _targetWeights;
	}

	public void SetRequiredHits(int value)
	{
		_requiredHits = value;
	}

	public void SetTrackedCount(int value)
	{
		_trackedCount = value;
	}

	public void SetLockDuration(float value)
	{
		_lockDuration = value;
	}

	public void SetForgetDuration(float value)
	{
		_forgetDuration = value;
	}

	public void SetElapsedTime(float value)
	{
		_elapsedTime = value;
	}

	/// <summary>
	/// Dictionary.Remove on a missing key returns false and does nothing.
	/// </summary>
	public void RemoveLockTime(GameObject target)
	{
		_lockTimes.Remove(target);
	}

	public void RemoveHitCount(GameObject target)
	{
		_hitCounts.Remove(target);
	}

	public void RemoveLastSeenTime(GameObject target)
	{
		_lastSeenTimes.Remove(target);
	}

	public void RemoveTargetWeight(GameObject target)
	{
		_targetWeights.Remove(target);
	}

	public void AddLockTime(GameObject target, float value)
	{
		// Dictionary.Add throws ArgumentException if the target already has an entry; remove it
		// first to replace a value.
		_lockTimes.Add(target, value);
	}

	public void AddHitCount(GameObject target, int value)
	{
		_hitCounts.Add(target, value);
	}

	public void AddLastSeenTime(GameObject target, float value)
	{
		_lastSeenTimes.Add(target, value);
	}

	public void AddTargetWeight(GameObject target, float value)
	{
		_targetWeights.Add(target, value);
	}
}
