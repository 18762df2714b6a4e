/*
 * Keeps, per int id, a table that maps uint keys to running int totals. AddTable has to come
 * before AddCount or GetTable for that id, because both index _tables directly and throw
 * KeyNotFoundException otherwise. AddTable throws on a duplicate id.
 */
using UnityEngine;
using System.Collections.Generic;

internal sealed class NestedCounterTable
{
    private Dictionary<int, Dictionary<uint, int>> _tables = new Dictionary<int, Dictionary<uint,int>>();

    public NestedCounterTable()
    {
    }

    public void AddTable (int id)
    {
	_tables.Add(id, new Dictionary<uint, int >());
    }

    public void RemoveTable (int id)
    {
	_tables.Remove(id);
    }

    public bool HasTable (int id)
    {
	return _tables.ContainsKey(id);
    }

    public void AddCount (int id, uint key, int amount)
    {
	// A new key starts at amount; an existing key accumulates, so adding 3 and then -1 leaves 2.
	if (_tables[id].ContainsKey(key)) {
	    _tables[id][key] += amount;
	} else {
	    _tables[id].Add(key, amount);
	}
    }

    public Dictionary<uint,int> GetTable (int id)
    {
	// Returns the live inner dictionary, so changes made by the caller alter the stored counts.
	return _tables[id];
    }
}
