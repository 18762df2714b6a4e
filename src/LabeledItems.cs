/*
 * Readonly pairing of a label with a FriendEntry list; the list reference is shared, not copied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal struct LabeledItems
{
    public readonly string Label;

    public readonly IList<FriendEntry> Items;

    public LabeledItems(string label, IList<FriendEntry> items)
    {
        Label = label;
        Items = items;
    }
}
