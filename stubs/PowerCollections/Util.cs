/*
 * Stand-in for Wintellect PowerCollections' Util helpers. GetHashCode is the library's hash helper:
 * the item's hash code from the given comparer (the default one when null),
 * and 0 for a null item.
 */
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public static class Util
    {
        public static int GetHashCode<T>(T item, IEqualityComparer<T> equalityComparer)
        {
            if (item == null)
            {
                return 0;
            }
            if (equalityComparer == null)
            {
                equalityComparer = EqualityComparer<T>.Default;
            }
            return equalityComparer.GetHashCode(item);
        }
    }
}
