/*
 * Tracks pending end times per id against realtimeSinceStartup and switches the id's tracker on
 * the injected AimPointTracker. SetDuration has to register a FireTimingController for an id
 * before Schedule or Tick use it, because both index _timings directly. Schedule deactivates the
 * tracker and sets an end time from the controller's remaining delay. Each Tick tries to
 * reactivate the tracker during an entry's final second and drops entries whose time has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Svelto.Ticker;

internal sealed class DelayedEventTicker : Svelto.Ticker.ITickable
{
	private CameraProbe _timeProvider;
	private AimPointTracker _entityRemover;
    /// <summary>
    /// Holds one entry per id; the entry exists from Schedule until the first Tick at or past its
    /// end time.
    /// </summary>
    private Dictionary<int, PendingEntry> _pending = new Dictionary<int, PendingEntry>();
    private Dictionary<int, FireTimingController> _timings = new Dictionary<int, FireTimingController>();
    /// <summary>
    /// Expired keys are gathered here and removed after the loop, because removing from a
    /// Dictionary while enumerating it throws.
    /// </summary>
    private Svelto.DataStructures.FasterList<int> _expired = new Svelto.DataStructures.FasterList<int>();

    public DelayedEventTicker()
    {
    }


    [Svelto.IoC.Inject]
	public CameraProbe TimeProvider 
	{
		private get 
		{
            return _timeProvider;
		}
		set
		{
            _timeProvider = value;
		}
	}

    [Svelto.IoC.Inject]
	public AimPointTracker EntityRemover 
	{
		private get 
		{
            return _entityRemover;
		}
		set
		{
            _entityRemover = value;
		}
	}

    public void SetDuration (FireTimingController timing, int id)
    {
        _timings[id] = timing;
    }

    public void RequestRemoval (int id)
    {
	EntityRemover.DeactivateTracker(id);
    }

    public void Tick (float deltaTime)
    {
        _expired.Clear();
        foreach (KeyValuePair<int, PendingEntry> k_p in _pending)
	{
            if (k_p.Value.endTime <= Time.realtimeSinceStartup)
	    {
                _expired.Add(k_p.Key);
	    }
            else if (k_p.Value.endTime - 1 <= Time.realtimeSinceStartup)
	    {
                    RailGunWeapon shot = _timings[k_p.Key].GetFirstActiveShot();
                    EntityRemover.TryActivateTracker(k_p.Key, shot);
	    }
        }
        for (int i = 0; i < _expired.Count; ++i) {
            _pending.Remove(_expired[i]);
        }
    }

    public void Schedule (int id, RailGunWeapon weapon)
    {
        // A repeat Schedule for an id already pending is ignored, so it neither extends the end
        // time nor deactivates the tracker again.
        if (!_pending.ContainsKey (id)) {
            float endTime = Time.realtimeSinceStartup + _timings[id].ComputeRemainingDelay ();
            _pending [id] = new PendingEntry (endTime);
            EntityRemover.DeactivateTracker (id);
        }
    }

    internal sealed class PendingEntry
    {
        public float endTime;

        public PendingEntry (float time)
        {
            endTime = time;
        }
    }
}
