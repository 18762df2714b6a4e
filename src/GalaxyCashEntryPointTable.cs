/*
 * The real-money purchase entry points (cash points) by id, each a table of its values by name.
 */
using System.Collections.Generic;

internal sealed class GalaxyCashEntryPointTable
{
    public Dictionary<string, Dictionary<string, string>> table = new Dictionary<string, Dictionary<string, string>>();

    public GalaxyCashEntryPointTable()
    {
    }

    public GalaxyCashEntryPointTable(GalaxyCashEntryPointTable other)
    {
        foreach (KeyValuePair<string, Dictionary<string, string>> entry in other.table)
        {
            table[entry.Key] = new Dictionary<string, string>(entry.Value);
        }
    }
}
