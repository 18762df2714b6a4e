/*
 * Maps int ids to IMachineUpdater instances, one per id. SetUpdater adds or replaces, and
 * RemoveUpdater and GetUpdater accept unknown ids, with GetUpdater returning null. The private
 * tick helpers pass Time.deltaTime to each registered updater's Tick or FixedTick.
 */
using UnityEngine;
using System.Collections.Generic;

internal sealed class MachineUpdaterRegistry 
{
    private Dictionary<int, IMachineUpdater> _updaters = new Dictionary<int, IMachineUpdater>();

    public MachineUpdaterRegistry()
    {
    }

    public bool HasUpdater (int id)
    {
	return _updaters.ContainsKey(id);
    }

    public void SetUpdater (int id, IMachineUpdater updater)
    {
	// Either branch leaves the given updater stored, so a later call for the same id replaces the
	// earlier one.
	if (!_updaters.ContainsKey(id)) 
        {
            _updaters.Add(id, updater);
	}
        else
        {
	    _updaters[id] = updater;
	}
    }

    public void RemoveUpdater (int id)
    {
	if (_updaters.ContainsKey(id)) 
	{
            _updaters.Remove(id);
	}
    }

    public IMachineUpdater GetUpdater (int id)
    {
	if (_updaters.ContainsKey(id)) {
	    return _updaters[id];
	}
	return null;
    }

    private void TickAll()
    {
	// Enumerates the dictionary directly, so an updater that adds or removes registry entries from
	// its Tick makes the enumeration throw.
	foreach (KeyValuePair<int, IMachineUpdater > k_p in _updaters)
	{
            k_p.Value.Tick(Time.deltaTime);
	}
    }

    private void FixedTickAll()
    {
	foreach (KeyValuePair<int, IMachineUpdater> k_p in _updaters)
	{
            k_p.Value.FixedTick(Time.deltaTime);
	}
    }
}
