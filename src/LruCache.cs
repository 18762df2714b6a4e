/*
 * A cache of at most a given number of entries: adding one more drops the entry used least
 * recently.
 */
using System.Collections.Generic;

internal sealed class LruCache<TKey, TValue>
{
    readonly int _capacity;
    readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> _entries = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
    readonly LinkedList<KeyValuePair<TKey, TValue>> _byUse = new LinkedList<KeyValuePair<TKey, TValue>>();

    public LruCache(int capacity)
    {
        _capacity = capacity;
    }

    public void Add(TKey key, TValue value)
    {
        LinkedListNode<KeyValuePair<TKey, TValue>> node;
        if (_entries.TryGetValue(key, out node))
        {
            _byUse.Remove(node);
        }
        else if (_entries.Count >= _capacity)
        {
            _entries.Remove(_byUse.Last.Value.Key);
            _byUse.RemoveLast();
        }
        _entries[key] = _byUse.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
    }
}
