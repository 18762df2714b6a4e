/*
 * Stand-in for the framework's FasterList<T> (Svelto.DataStructures): a growable list over an
 * array, with unordered removal that moves the last item into the freed slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Svelto.DataStructures
{
    public class FasterList<T> : IEnumerable<T>
    {
        T[] _buffer;
        int _count;

        public FasterList()
        {
            _buffer = new T[4];
        }

        public FasterList(int initialCapacity)
        {
            _buffer = new T[Math.Max(initialCapacity, 1)];
        }

        public FasterList(IEnumerable<T> collection) : this()
        {
            AddRange(collection);
        }

        public int Count
        {
            get { return _count; }
        }

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                return _buffer[index];
            }
            set
            {
                CheckIndex(index);
                _buffer[index] = value;
            }
        }

        public void Add(T item)
        {
            if (_count == _buffer.Length)
            {
                Array.Resize(ref _buffer, _buffer.Length * 2);
            }

            _buffer[_count++] = item;
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        public void Clear()
        {
            Array.Clear(_buffer, 0, _count);
            _count = 0;
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public int IndexOf(T item)
        {
            return Array.IndexOf(_buffer, item, 0, _count);
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            RemoveAt(index);

            return true;
        }

        public void RemoveAt(int index)
        {
            CheckIndex(index);

            _count--;
            if (index < _count)
            {
                Array.Copy(_buffer, index + 1, _buffer, index, _count - index);
            }

            _buffer[_count] = default(T);
        }

        public bool UnorderredRemove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            UnorderredRemoveAt(index);

            return true;
        }

        public void UnorderredRemoveAt(int index)
        {
            CheckIndex(index);

            _count--;
            _buffer[index] = _buffer[_count];
            _buffer[_count] = default(T);
        }

        public void Sort(IComparer<T> comparer)
        {
            Array.Sort(_buffer, 0, _count, comparer);
        }

        public T[] ToArray()
        {
            T[] array = new T[_count];
            Array.Copy(_buffer, array, _count);

            return array;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<T> AsReadOnly()
        {
            return new System.Collections.ObjectModel.ReadOnlyCollection<T>(ToArray());
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < _count; i++)
            {
                yield return _buffer[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void CheckIndex(int index)
        {
            if ((uint)index >= (uint)_count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }
    }
}
