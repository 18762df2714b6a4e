/*
 * The item chosen for each slot in a battle.
 */
using System.Collections.Generic;

internal sealed class ShopStorage
{
    readonly Dictionary<int, uint> _items = new Dictionary<int, uint>();

    public void SetItem(int slot, uint itemId)
    {
        _items[slot] = itemId;
    }

    public uint GetItem(int slot)
    {
        uint itemId;
        return _items.TryGetValue(slot, out itemId) ? itemId : 0u;
    }
}
