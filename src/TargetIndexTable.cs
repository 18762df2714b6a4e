/*
 * Per TargetType, maps each entity id to the resource id it was registered under and each resource
 * back to its entities, plus an optional extra int per entity. A second entity-to-resource map is
 * filled by Register but never cleared by Unregister, so Get still resolves entities whose
 * resource was unregistered. Get, GetChildren, GetExtra and Unregister use indexers and throw
 * KeyNotFoundException for a type or id that was never added.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class TargetIndexTable
{
	private Dictionary<TargetType, Dictionary<int, int>> _entityToResource = new Dictionary<TargetType, Dictionary<int, int>>();

	private Dictionary<TargetType, Dictionary<int, List<int>>> _resourceToEntities = new Dictionary<TargetType, Dictionary<int, List<int>>>();

	private Dictionary<TargetType, Dictionary<int, int>> _entityToType = new Dictionary<TargetType, Dictionary<int, int>>();

	private Dictionary<TargetType, Dictionary<int, int>> _transientEntityToResource = new Dictionary<TargetType, Dictionary<int, int>>();

	/// <summary>
	/// The first Register of a type creates its three resource maps together, which Unregister,
	/// GetChildren and Get rely on; the extra map is created separately by SetExtra. Registering
	/// the same entity twice under one resource lists it twice.
	/// </summary>
	public void Register(TargetType targetType, int resourceId, int entityId)
	{
		Dictionary<int, int> value = null;
		if (!_entityToResource.TryGetValue(targetType, out value))
		{
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			_entityToResource[targetType] = dictionary;
			value = dictionary;
			_resourceToEntities[targetType] = new Dictionary<int, List<int>>();
			_transientEntityToResource[targetType] = new Dictionary<int, int>();
		}
		Dictionary<int, List<int>> dictionary2 = _resourceToEntities[targetType];
		value[entityId] = resourceId;
		_transientEntityToResource[targetType][entityId] = resourceId;
		if (!dictionary2.ContainsKey(resourceId))
		{
			dictionary2.Add(resourceId, new List<int>());
		}
		dictionary2[resourceId].Add(entityId);
	}

	public void Unregister(TargetType targetType, int resourceId)
	{
		Dictionary<int, List<int>> dictionary = _resourceToEntities[targetType];
		Dictionary<int, int> dictionary2 = _entityToResource[targetType];
		List<int> list = dictionary[resourceId];
		// Only the live entity map and the resource's list are cleared; an unknown resource throws
		// here.
		foreach (int item in list)
		{
			dictionary2.Remove(item);
		}
		dictionary.Remove(resourceId);
	}

	public bool Contains(TargetType targetType, int resourceId)
	{
		Dictionary<int, int> value = null;
		if (_entityToResource.TryGetValue(targetType, out value))
		{
			return value.ContainsKey(resourceId);
		}
		return false;
	}

	public IList<int> GetChildren(TargetType targetType, int resourceId)
	{
		// The returned wrapper is read-only but reflects later Register calls for the same
		// resource.
		return _resourceToEntities[targetType][resourceId].AsReadOnly();
	}

	public int Get(TargetType targetType, int entityId)
	{
		// A missing entity is reported first, and the lookup below then throws, since the
		// transient map lacks it too.
		if (!_entityToResource[targetType].ContainsKey(entityId) && !_transientEntityToResource[targetType].ContainsKey(entityId))
		{
			ErrorReporter.Report(StringResolver.ResolveString(85268013), entityId.ToString(), StackTraceUtility.ExtractStackTrace(), null);
		}
		int value = 0;
		if (_entityToResource[targetType].TryGetValue(entityId, out value))
		{
			return value;
		}
		return _transientEntityToResource[targetType][entityId];
	}

	public void SetExtra(TargetType targetType, int entityId, int type)
	{
		Dictionary<int, int> value = null;
		if (!_entityToType.TryGetValue(targetType, out value))
		{
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			_entityToType[targetType] = dictionary;
			value = dictionary;
		}
		value[entityId] = type;
	}

	public int GetExtra(TargetType targetType, int entityId)
	{
		return _entityToType[targetType][entityId];
	}

	public int ExtraCount(TargetType targetType)
	{
		Dictionary<int, int> value = null;
		if (_entityToType.TryGetValue(targetType, out value))
		{
			return value.Count;
		}
		return 0;
	}

	public static int LeftChildOf(int entityId)
	{
		// Heap-style numbering: entity 5 has children 10 and 11, and IsLeftChildOf(5, 10) is true;
		// ids above 1073741823 overflow the int.
		return entityId * 2;
	}

	public static int RightChildOf(int entityId)
	{
		return entityId * 2 + 1;
	}

	public static bool IsLeftChildOf(int entityId, int machineId)
	{
		return machineId == LeftChildOf(entityId);
	}

	// The names the weapons use: GetHitIndex and GetFleetSlot for Get.
	public int GetHitIndex(TargetType targetType, int entityId)
	{
		return Get(targetType, entityId);
	}

	public int GetFleetSlot(TargetType targetType, int entityId)
	{
		return Get(targetType, entityId);
	}
}
