using UnityEngine;
using System.Collections.Generic;

internal sealed class LocalizedStringTable2
{   
    private static LocalizedStringTable2 _instance;

    private Dictionary<string, string> _table;

    public LocalizedStringTable2()
    {
    }

    public static LocalizedStringTable2 Instance()
    {
        if (_instance == null)
        {
            _init();
        }
        return _instance;
    }

    private static void _init()
    {
        _instance = new LocalizedStringTable2();
    }

    public void SetTable (Dictionary<string, string> packageData)
    {
        _table = packageData;
    }

    public string Localize (string name)
    {
        string value = string.Empty;

        _table.TryGetValue(name, out value);

        if (value != null)
        {
            return LocalizedStringTable<LocalizationTable>.GetInstance().Localize(value);
        }

        return value;
    }
}
