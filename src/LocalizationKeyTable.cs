/*
 * Resolves keys in two steps through one lazily created instance: SetTable supplies a key map, and
 * Localize passes the mapped value to the LocalizedStringTable singleton.
 */
using UnityEngine;
using System.Collections.Generic;

internal sealed class LocalizationKeyTable
{   
    private static LocalizationKeyTable _instance;

    private Dictionary<string, string> _table;

    public LocalizationKeyTable()
    {
    }

    public static LocalizationKeyTable Instance()
    {
        if (_instance == null)
        {
            _init();
        }
        return _instance;
    }

    private static void _init()
    {
        _instance = new LocalizationKeyTable();
    }

    /// <summary>
    /// Must run before Localize; the dictionary is kept by reference.
    /// </summary>
    public void SetTable (Dictionary<string, string> packageData)
    {
        _table = packageData;
    }

    public string Localize (string name)
    {
        string value = string.Empty;

        // A miss sets value to null, so unknown keys return null, not an empty string.
        _table.TryGetValue(name, out value);

        if (value != null)
        {
            return LocalizedStringTable<LocalizationTable>.GetInstance().Localize(value);
        }

        return value;
    }
}
