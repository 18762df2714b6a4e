/*
 * Small collection helpers: a shared zero-length array per element type, a record holding key,
 * data and label, a set of integer ids, and a list of cube entries kept in step with a lookup by
 * grid position, so items can be reached by index or by position.
 */
using System;
using System.Collections.Generic;

internal static class EmptyArray<T> {
	public static readonly T[] Instance = new T[0];
}

internal struct KeyedBlob {
	public string key;
	public byte[] data;
	public string label;

	public KeyedBlob(string key, byte[] data, string label) {
		this.key = key;
		this.data = data;
		this.label = label;
	}
}

internal sealed class IdSet {
	private HashSet<int> _ids = new HashSet<int>();

	public void Add(int id) {
		_ids.Add(id);
	}

	public bool Contains(int id) {
		return _ids.Contains(id);
	}
}

internal sealed class TrackedItemCollection {
	private List<CubeInfo> _items;
	private Dictionary<Byte3, CubeInfo> _itemsByPosition;

	public TrackedItemCollection() {
		_items = new List<CubeInfo>();
		_itemsByPosition = new Dictionary<Byte3, CubeInfo>();
	}

	public void Add(CubeInfo item) {
		_items.Add(item);
		// Positions must be unique, because Dictionary.Add throws ArgumentException when the same
		// position is already present.
		_itemsByPosition.Add(item.position, item);
	}

	public void Remove(CubeInfo item) {
		_items.Remove(item);
		_itemsByPosition.Remove(item.position);
	}

	public void RemoveAt(int index) {
		// The position is read before the list removal, because after RemoveAt the index refers to
		// a different item.
		_itemsByPosition.Remove(_items[index].position);
		_items.RemoveAt(index);
	}

	public int GetCount() {
		return _items.Count;
	}

	public IEnumerable<CubeInfo> GetItems() {
		int index = 0;
		// The count is read again on each step, so removals during the walk shorten it instead of
		// throwing as a List enumerator would.
		while (index < GetCount()) {
			yield return _items[index++];
		}
	}

	public CubeInfo this[int index] {
		get {
			return _items[index];
		}
	}

	public CubeInfo this[Byte3 position] {
		get {
			return _itemsByPosition[position];
		}
	}
}
