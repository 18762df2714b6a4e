/* Stand-in for Wintellect PowerCollections' Set<T>: a working unordered set, kept in a .NET HashSet<T>. */
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class Set<T> : HashSet<T>
    {
    }
}
