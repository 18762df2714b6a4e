/*
 * Pairs a group index with a list of StatEntry items. Both are set once through the constructor's
 * private setters, and the getters return them as stored.
 */
using System.Collections.Generic;

internal sealed class ItemGroup
{
    private int _groupIndex;
    private List<StatEntry> _items;
    
    public ItemGroup(int groupIndex, List<StatEntry> items)
    {
         SetGroupIndex(groupIndex);
         SetItems(items);
    }
    
    public int GetGroupIndex()
    {
        return _groupIndex;
    }
    
    private void SetGroupIndex(int groupIndex)
    {
        _groupIndex = groupIndex;
    }

    public List<StatEntry> GetItems()
    {
        return _items;
    }

    private void SetItems(List<StatEntry> items)
    {
        _items = items;
    }
}
