/*
 * Stand-in for the framework's ReadOnlyDictionary<TKey, TValue> (Svelto.DataStructures): a
 * read-only view of a dictionary; changes to the dictionary show through it.
 */
using System.Collections;
using System.Collections.Generic;

namespace Svelto.DataStructures
{
    public class ReadOnlyDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        readonly IDictionary<TKey, TValue> _dictionary;

        public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary)
        {
            _dictionary = dictionary;
        }

        public TValue this[TKey key]
        {
            get { return _dictionary[key]; }
        }

        public ICollection<TValue> Values
        {
            get { return _dictionary.Values; }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
