/* Stand-in for Wintellect PowerCollections' BigList<T>: a working list, kept in a .NET List<T>. */
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class BigList<T> : List<T>
    {
    }
}
