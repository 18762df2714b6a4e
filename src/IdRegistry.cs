/*
 * Gives each distinct key a sequential int id starting at 0, and maps ids back to keys. A
 * duplicate key is reported through ErrorReporter and keeps its first id. GetId returns -1 for an
 * unknown key, and GetObject scans every entry, returning default(T) when no key has the id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Svelto.ServiceLayer;

sealed class IdRegistry
{
    int count = 0;
    Dictionary<object, int> elementMap = new Dictionary<object, int>();
    List<int> codes = new List<int>();

    public void Register<T>(T code)
    {
        if (elementMap.ContainsKey(code))
        {
            ErrorReporter.Report(StringResolver.ResolveString(85271639), string.Empty, null, null);

            return;
        }

        elementMap.Add(code, count);
        codes.Add(count);

        count++;
    }

    public int GetId<T>(T code)
    {
        if (elementMap.ContainsKey(code))
            return elementMap[code];

        return -1;
    }

    public ReadOnlyCollection<int> GetAllIds()
    {
        return codes.AsReadOnly();
    }

    public T GetObject<T>(int state)
    {
        foreach (KeyValuePair<object, int> kvp in elementMap)
        {
            if (kvp.Value == state)
                return (T)kvp.Key;
        }

        return default(T);
    }
}
