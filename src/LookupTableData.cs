/*
 * Pairs a uint key array with a uint-to-uint map, storing both references exactly as passed.
 */
using System.Collections.Generic;

internal sealed class LookupTableData
{
    public uint[] keys;
    public Dictionary<uint, uint> valueMap;

    public LookupTableData(uint[] keys, Dictionary<uint, uint> valueMap)
    {
        this.keys = keys;
        this.valueMap = valueMap;
    }
}
