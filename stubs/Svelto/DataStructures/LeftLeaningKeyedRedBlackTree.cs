/*
 * Stand-in for the framework's LeftLeaningKeyedRedBlackTree<TKey>: an ordered set of keys (by
 * their default comparer) that gives its smallest key. It is in the global namespace because the
 * code names it without a using of the framework's namespace.
 */
using System.Collections.Generic;

public class LeftLeaningKeyedRedBlackTree<TKey>
{
    readonly SortedSet<TKey> _keys = new SortedSet<TKey>(Comparer<TKey>.Default);

    public int Count
    {
        get { return _keys.Count; }
    }

    public TKey MinimumKey
    {
        get { return _keys.Min; }
    }

    public void Add(TKey key)
    {
        _keys.Add(key);
    }

    public bool Remove(TKey key)
    {
        return _keys.Remove(key);
    }
}
