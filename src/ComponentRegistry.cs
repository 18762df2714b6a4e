/*
 * Keeps two maps keyed by an int id: one to a single ComponentHandle, and one to a set of handles
 * keyed by the keys of a stats dictionary. Register and RegisterGroups use Dictionary.Add, so a
 * repeated id throws, and Get and GetGroups throw for an unknown id.
 */
using System.Collections.Generic;

internal sealed class ComponentRegistry
{
	private Dictionary<int, ComponentHandle> handles = new Dictionary<int, ComponentHandle>();

	private Dictionary<int, Dictionary<uint, ComponentHandle>> groups = new Dictionary<int, Dictionary<uint, ComponentHandle>>();

	public void Register(int id, ComponentHandle handle)
	{
		handles.Add(id, handle);
	}

	public void Unregister(int id)
	{
		handles.Remove(id);
	}

	public ComponentHandle Get(int id)
	{
		return handles[id];
	}

	public void RegisterGroups(int id, Dictionary<uint, WeaponStats> stats, int value)
	{
		Dictionary<uint, ComponentHandle> dictionary = new Dictionary<uint, ComponentHandle>();
		foreach (uint key in stats.Keys)
		{
			// Each key gets its own new handle built from the same value; the WeaponStats values
			// themselves are never read.
			dictionary.Add(key, new ComponentHandle(value));
		}
		groups.Add(id, dictionary);
	}

	public void UnregisterGroups(int id)
	{
		groups.Remove(id);
	}

	public Dictionary<uint, ComponentHandle> GetGroups(int id)
	{
		return groups[id];
	}
}
