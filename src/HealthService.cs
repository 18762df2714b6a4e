/*
 * Keeps a count per integer id; AddCount throws for an id already present, and IncrementCount and
 * GetCount throw KeyNotFoundException for an id not added or already removed.
 */
using System.Collections.Generic;

internal sealed class HealthService
{
	public void AddCount(int id, int count)
	{
		counts.Add(id, count);
	}

	public void RemoveCount(int id)
	{
		counts.Remove(id);
	}

	public void IncrementCount(int id)
	{
		counts[id]++;
	}

	public int GetCount(int id)
	{
		return counts[id];
	}

	Dictionary<int, int> counts = new Dictionary<int, int>();
}
