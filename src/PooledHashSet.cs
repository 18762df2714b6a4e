/*
 * Keeps a set of unique values in an open-addressed table whose size is zero or a power of two,
 * probing by double hashing with an odd step. Each bucket stores its 31-bit hash plus a high
 * marker bit recording that some probe chain passed through it, so TryGet and TryRemove can stop
 * at the first unmarked slot. TryAdd and SetLoadFactor grow the table through EnsureCapacity,
 * TryRemove and SetLoadFactor shrink it through ShrinkIfNeeded, and both rebuild through Resize. A
 * version counter lets enumeration detect changes, and ISerializable plus IDeserializationCallback
 * rebuild the table once the object graph is complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
internal sealed class PooledHashSet<T> : IEnumerable<T>, IDeserializationCallback, ISerializable
{
    /// <summary>
    /// Passed to Util.GetHashCode when hashing, and used for the equality check once stored hashes match.
    /// </summary>
    IEqualityComparer<T> comparer;
    int count;              // number of valid items
    /// <summary>
    /// Only Resize resets it, to count, because a freshly built table has no marked empty slots.
    /// </summary>
    int usedSlots;          // valid items + cleared slots still marked by probing
    int totalSlots;         // size of table
    /// <summary>
    /// Fraction of totalSlots that usedSlots may reach before growth: 0.7 by default, and limited
    /// to 0.25–0.95 by SetLoadFactor.
    /// </summary>
    float loadFactor;
    /// <summary>
    /// Equals (int)(totalSlots * loadFactor); for example, 16 slots at 0.7 give 11.
    /// </summary>
    int usedSlotsThreshold;
    /// <summary>
    /// A third of usedSlotsThreshold, raised to 1 when that third is 16 or less, so small tables
    /// shrink only once they are empty.
    /// </summary>
    int shrinkThreshold;
    /// <summary>
    /// Equals totalSlots - 1; masking with it wraps indexes because totalSlots is a power of two.
    /// </summary>
    int hashMask;
    /// <summary>
    /// Brings the top hash bits down to pick the probe step; the value is 27 for a 16-slot table.
    /// </summary>
    int secondaryShift;
    Bucket[] buckets;
    int version;
    /// <summary>
    /// Held only between the deserialization constructor and OnDeserialization, which clears it.
    /// </summary>
    SerializationInfo serializationInfo;

    /// <summary>
    /// buckets starts null and totalSlots at 0, so the first TryAdd grows the table to 16 slots.
    /// </summary>
    public PooledHashSet(IEqualityComparer<T> comparer)
    {
        this.comparer = comparer;
        loadFactor = 0.7f;
    }

    /// <summary>
    /// Only stores info. The table is rebuilt in OnDeserialization, after the rest of the object
    /// graph, including the comparer and values, has been deserialized.
    /// </summary>
    protected PooledHashSet(SerializationInfo info, StreamingContext context)
    {
        serializationInfo = info;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
            throw new ArgumentNullException("info");

        // Values are written as a plain array of count items, so table layout and markers are not
        // saved and are rebuilt on load.
        info.AddValue("Comparer", comparer, typeof(IEqualityComparer<T>));
        info.AddValue("GrowthFactor", loadFactor);
        T[] items = new T[count];
        int i = 0;
        if (buckets != null)
        {
            foreach (Bucket bucket in buckets)
            {
                if (!bucket.IsEmpty())
                    items[i++] = bucket.Value;
            }
        }
        info.AddValue("Values", items, typeof(T[]));
    }

    void IDeserializationCallback.OnDeserialization(object sender)
    {
        if (serializationInfo == null)
            return;
        loadFactor = serializationInfo.GetSingle("GrowthFactor");
        comparer = (IEqualityComparer<T>)serializationInfo.GetValue("Comparer", typeof(IEqualityComparer<T>));
        T[] items = (T[])serializationInfo.GetValue("Values", typeof(T[]));
        // Growing once up front keeps each later TryAdd within the threshold, so no resize happens
        // midway through the loop.
        EnsureCapacity(items.Length);
        for (int i = 0; i < items.Length; ++i)
        {
            T dummy;
            // replace is true, so when two serialized values are equal, the later one is kept.
            TryAdd(items[i], true, out dummy);
        }
        serializationInfo = null;
    }

    /// <summary>
    /// Return the current version count in case someone needs to check for modification during long iterations.
    /// </summary>
    /// <returns>The version (modification count) of the collection.</returns>
    internal int GetVersion()
    {
        return version;
    }

    /// <summary>
    /// Increment the version count after any modifications
    /// </summary>
    internal void IncrementVersion()
    {
        version++;
    }

    /// <summary>
    /// Check that a version number is unchanged.
    /// </summary>
    /// <param name="version">The version to check</param>
    internal void CheckVersion(int version)
    {
        if (version != this.version)
            throw new InvalidOperationException(PooledHashSetErrors.SetChangedMessage);
    }

    int ComputeHash(T item)
    {
        // The value from Util.GetHashCode is mixed with shifts, adds and xors so that both its low bits
        // (start slot) and its high bits (step) vary.
        uint val = (uint)Wintellect.PowerCollections.Util.GetHashCode<T>(item, comparer);
        val += ~(val << 15);
        val ^= (val >> 10);
        val += (val << 3);
        val ^= (val >> 6);
        val += ~(val << 11);
        val ^= (val >> 16);

        // 0 marks an empty bucket, so it is never used as a hash.
        val = val & 0x7FFFFFFF;
        if (val == 0)
            val = 0x7FFFFFFF;
        return (int)val;
    }

    void GetStartAndStep(int hashcode, out int start, out int step)
    {
        start = (hashcode & hashMask);
        // Forcing the step odd makes it coprime with the power-of-two size, so the probe visits
        // every slot before repeating. Example: 16 slots and hash 0x12345678 give start 8 and step
        // (0x12345678 >> 27 = 2) | 1 = 3.
        step = ((hashcode >> secondaryShift) & hashMask) | 1;
    }

    int ComputeHash(T item, out int start, out int step)
    {
        int hashcode = ComputeHash(item);
        GetStartAndStep(hashcode, out start, out step);
        return hashcode;
    }

    void EnsureCapacity(int additionalItems)
    {
        // The version is bumped even when no resize follows, so a TryAdd that finds a duplicate
        // still breaks an enumeration in progress.
        IncrementVersion();
        if (usedSlots + additionalItems > usedSlotsThreshold)
        {
            // Example: 11 of 16 slots used at 0.7 (threshold 11). Adding one needs 12; 16 * 0.7 =
            // 11 is too small, so the size doubles to 32, which has room for 22.
            int newSize = Math.Max(totalSlots, 16);
            while ((int)(newSize * loadFactor) < usedSlots + additionalItems)
            {
                newSize *= 2;
                // Doubling past the int range wraps to zero or a negative number, which is
                // reported as an error instead of looping forever.
                if (newSize <= 0)
                    throw new InvalidOperationException(PooledHashSetErrors.SetFullMessage);
            }
            Resize(newSize);
        }
    }

    void ShrinkIfNeeded()
    {
        if (count < shrinkThreshold)
        {
            int newSize;
            // Picks the smallest power of two from 16 up whose load limit holds count. An empty
            // set drops its table entirely.
            if (count > 0)
            {
                newSize = 16;
                while ((int)(newSize * loadFactor) < count)
                    newSize *= 2;
            }
            else
                newSize = 0;
            Resize(newSize);
        }
    }

    int GetSecondaryShift(int size)
    {
        // Counts how far the highest set bit of size - 2 must move to reach bit 30. For 16 (value
        // 14, top bit 3) that is 27, so the step comes from hash bits 27–30, the same width as
        // hashMask.
        int bits = size - 2;
        int shift = 0;
        while ((bits & 0x40000000) == 0)
        {
            bits <<= 1;
            shift++;
        }
        return shift;
    }

    void Resize(int newSize)
    {
        Bucket[] oldBuckets = buckets;
        totalSlots = newSize;
        usedSlotsThreshold = (int)(totalSlots * loadFactor);
        shrinkThreshold = usedSlotsThreshold / 3;
        if (shrinkThreshold <= 16)
            shrinkThreshold = 1;
        hashMask = newSize - 1;
        secondaryShift = GetSecondaryShift(newSize);
        if (totalSlots > 0)
            buckets = new Bucket[totalSlots];
        else
            buckets = null;

        // Each old entry is placed by its stored hash, so neither the comparer nor the hash
        // function runs again. Occupied slots passed on the way are marked, so lookups continue
        // past them.
        if (oldBuckets != null && buckets != null)
        {
            foreach (Bucket oldBucket in oldBuckets)
            {
                int hash = oldBucket.GetHash();
                int index, step;
                GetStartAndStep(hash, out index, out step);
                while (!buckets[index].IsEmpty())
                {
                    buckets[index].SetTombstone(true);
                    index = (index + step) & hashMask;
                }
                buckets[index].SetHash(hash);
                buckets[index].Value = oldBucket.Value;
            }
        }
        usedSlots = count;
    }

    public int Count()
    {
        return count;
    }

    internal int Capacity()
    {
        return totalSlots;
    }

    public float LoadFactor()
    {
        return loadFactor;
    }

    public void SetLoadFactor(float value)
    {
        if (value < 0.25 || value > 0.95)
            throw new ArgumentOutOfRangeException(StringResolver.ResolveString(85227813), value, PooledHashSetErrors.LoadFactorMessage);
        IncrementVersion();
        // A lower factor can push usedSlots over the new threshold, so the table may need to grow.
        // A higher factor can only make shrinking possible.
        bool lowered = value < loadFactor;
        loadFactor = value;
        usedSlotsThreshold = (int)(totalSlots * loadFactor);
        shrinkThreshold = usedSlotsThreshold / 3;
        if (shrinkThreshold <= 16)
            shrinkThreshold = 1;
        if (lowered)
            EnsureCapacity(0);
        else
            ShrinkIfNeeded();
    }

    /// <summary>
    /// Insert an item. If an equal item is already present, optionally replace it.
    /// </summary>
    /// <param name="item">Value to insert.</param>
    /// <param name="replace">Whether to replace the existing value</param>
    /// <param name="previousItem">Set item that was already in the set. Valid if function returns false.</param>
    /// <returns>True if the item was added, false if there was already an equal value in the set.</returns>
    public bool TryAdd(T item, bool replace, out T previousItem)
    {
        int index;
        int emptyIndex = -1;
        int hashcode;
        // Stays true until this call marks a slot itself, because until then a marked empty slot
        // may hide an equal item further along the chain.
        bool continuePastMarked = true;
        EnsureCapacity(1);
        int step;
        hashcode = ComputeHash(item, out index, out step);
        for (; ; )
        {
            if (buckets[index].IsEmpty())
            {
                // The first empty slot seen is where the item goes, even if probing continues to
                // look for a duplicate.
                if (emptyIndex == -1)
                    emptyIndex = index;
                // Stops at an unmarked empty slot, since no chain continues past it, or at any
                // empty slot once this call has marked one.
                if (!continuePastMarked || !buckets[index].IsTombstone())
                    break;
            }
            else
            {
                // Stored hashes are compared first, so the comparer runs only on likely matches.
                if (buckets[index].GetHash() == hashcode && comparer.Equals(buckets[index].Value, item))
                {
                    previousItem = buckets[index].Value;
                    if (replace)
                        buckets[index].Value = item;
                    return false;
                }
                // An unmarked occupied slot ends every existing chain, so no duplicate lies beyond
                // it. The loop stops if an empty slot is already known; otherwise it marks this
                // slot as part of the new item's chain and keeps looking for a free one.
                if (!buckets[index].IsTombstone())
                {
                    if (emptyIndex >= 0)
                        break;
                    buckets[index].SetTombstone(true);
                    continuePastMarked = false;
                }
            }
            index = (index + step) & hashMask;
        }

        buckets[emptyIndex].SetHash(hashcode);
        buckets[emptyIndex].Value = item;
        count++;
        // A marked empty slot is already counted in usedSlots, so only an unmarked one raises it.
        // For example, reusing a slot freed by TryRemove inside a chain leaves usedSlots
        // unchanged.
        if (!buckets[emptyIndex].IsTombstone())
            usedSlots++;

        previousItem = default(T);
        return true;
    }

    /// <summary>
    /// Remove an item from the set. If the item isn't in the set, no action is taken.
    /// </summary>
    /// <param name="item">Item to remove.</param>
    /// <param name="removedItem">Removed item</param>
    /// <returns>True if item was removed, false otherwise.</returns>
    public bool TryRemove(T item, out T removedItem)
    {
        // The version changes even when nothing is removed.
        IncrementVersion();
        // Also avoids probing a null table after the set has shrunk to empty.
        if (count == 0)
        {
            removedItem = default(T);
            return false;
        }

        int hashcode, index, step;
        hashcode = ComputeHash(item, out index, out step);
        for (; ; )
        {
            if (buckets[index].GetHash() == hashcode && comparer.Equals(buckets[index].Value, item))
            {
                removedItem = buckets[index].Value;
                // Clear keeps the marker bit, so lookups for items further along the chain still
                // pass this slot, which stays counted in usedSlots.
                buckets[index].Clear();
                count--;
                if (!buckets[index].IsTombstone())
                    usedSlots--;
                ShrinkIfNeeded();
                return true;
            }

            // An unmarked slot, whether empty or holding another value, ends the chain, so the
            // item is absent. An empty slot's hash of 0 never matches, because ComputeHash never
            // returns 0.
            if (!buckets[index].IsTombstone())
            {
                removedItem = default(T);
                return false;
            }

            index = (index + step) & hashMask;
        }
    }

    /// <summary>
    /// Search the set for an item, returning whether it is in the set and optionally returning an equal value
    /// from the set.
    /// </summary>
    /// <param name="item">Value to search for.</param>
    /// <param name="update">True to replace the value in the set with the searched-for value. False to leave the set unchanged.</param>
    /// <param name="matching">The value in the set that was found. Only valid if the return value from the method is true.</param>
    /// <returns>True if the set contains an item equal to the searched-for value, false otherwise.</returns>
    public bool TryGet(T item, bool update, out T matching)
    {
        if (count == 0)
        {
            matching = default(T);
            return false;
        }

        int hashcode, index, step;
        hashcode = ComputeHash(item, out index, out step);
        for (; ; )
        {
            if (buckets[index].GetHash() == hashcode && comparer.Equals(buckets[index].Value, item))
            {
                matching = buckets[index].Value;
                // Replacing the value keeps the same hash and position, and the version is not
                // bumped.
                if (update)
                    buckets[index].Value = item;
                return true;
            }

            if (!buckets[index].IsTombstone())
            {
                matching = default(T);
                return false;
            }

            index = (index + step) & hashMask;
        }
    }

    /// <summary>
    /// Get an enumerator for the collection.
    /// </summary>
    /// <returns>An enumerator for the collection.</returns>
    public IEnumerator<T> GetEnumerator()
    {
        // With count 0 the table may be null, so nothing is read.
        if (count > 0)
        {
            // If the version changes while the consumer holds an item, the next MoveNext throws
            // when the enumerator resumes.
            int savedVersion = version;
            Bucket[] currentTable = buckets;
            for (int i = 0; i < currentTable.Length; ++i)
            {
                Bucket bucket = currentTable[i];
                if (!bucket.IsEmpty())
                {
                    yield return bucket.Value;
                    CheckVersion(savedVersion);
                }
            }
        }
    }

    public PooledHashSet<T> ConvertAll(Converter<T, T> converter)
    {
        // The sizing fields are copied together with the bucket array, so stored hashes stay at
        // valid positions without rehashing; ret's version starts at 0.
        PooledHashSet<T> ret = new PooledHashSet<T>(comparer);
        ret.count = count;
        ret.usedSlots = usedSlots;
        ret.totalSlots = totalSlots;
        ret.loadFactor = loadFactor;
        ret.usedSlotsThreshold = usedSlotsThreshold;
        ret.shrinkThreshold = shrinkThreshold;
        ret.hashMask = hashMask;
        ret.secondaryShift = secondaryShift;
        if (buckets != null)
        {
            ret.buckets = (Bucket[])buckets.Clone();
            if (converter != null)
            {
                for (int i = 0; i < buckets.Length; ++i)
                {
                    if (!ret.buckets[i].IsEmpty())
                        ret.buckets[i].Value = converter(ret.buckets[i].Value);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// hashValue keeps the hash in bits 0–30 and the chain marker in bit 31; a hash of 0 means the
    /// slot is empty.
    /// </summary>
    struct Bucket
    {
        uint hashValue;
        public T Value;

        public int GetHash()
        {
            return (int)(hashValue & 0x7FFFFFFF);
        }

        public void SetHash(int hash)
        {
            // Preserves the marker bit, so clearing and re-filling a slot keep its chain
            // membership.
            hashValue = (uint)hash | (hashValue & 0x80000000);
        }

        public bool IsEmpty()
        {
            return GetHash() == 0;
        }

        public void Clear()
        {
            SetHash(0);
            Value = default(T);
        }

        public bool IsTombstone()
        {
            return (hashValue & 0x80000000) != 0;
        }

        public void SetTombstone(bool value)
        {
            if (value)
                hashValue |= 0x80000000;
            else
                hashValue &= 0x7FFFFFFF;
        }
    }
}
