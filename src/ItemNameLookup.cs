/*
 * Loads a table of item data keyed by uint id once, when its dependencies are injected, and
 * answers lookups from it. Callers that need the data register through WhenLoaded. Those who
 * register before the answer are chained and called once when it arrives; those who register later
 * are called at once. Until then, lookups see an empty dictionary and GetItemIds returns null.
 */
using System;
using System.Collections.Generic;

using Svelto.IoC;
using Svelto.ServiceLayer;

sealed class ItemNameLookup : ComponentBase2
{
    bool _isLoaded;

    Action _onLoaded;

    Dictionary<uint, ItemData> _items;

    IServiceRequestFactory _requestFactory;

    List<uint> _itemIds;

    public ItemNameLookup()
    {
        _onLoaded = () => { };
        _items = new Dictionary<uint, ItemData>();
    }

    [Inject]
    public IServiceRequestFactory RequestFactoryDependency
    {
        private get { return _requestFactory; }
        set { _requestFactory = value; }
    }

    public List<uint> GetItemIds()
    {
        // Null until the item answer has arrived.
        return _itemIds;
    }

    void SetItemIds(List<uint> itemIds)
    {
        _itemIds = itemIds;
    }

    public void WhenLoaded(Action onLoaded)
    {
        if (_isLoaded)
            onLoaded();
        else
            _onLoaded += onLoaded;
    }

    public bool ContainsItem(uint aItemID)
    {
        return _items.ContainsKey(aItemID);
    }

    /// <summary>
    /// Indexes the dictionary directly, so an unknown id throws KeyNotFoundException; FindItem
    /// returns null instead.
    /// </summary>
    public uint GetItemValue(uint aItemID)
    {
        return _items[aItemID].teamID;
    }

    public void GetItemDisplayNames(uint aItemID, out string username, out string preset)
    {
        ItemData info = _items[aItemID];

        // The creator name plus a resolved suffix forms the localization key, not the final text.
        username = LocalizationKeyTable.Instance().Localize(info.creator + StringResolver.ResolveString(85239160));
        preset = info.preset;
    }

    internal ItemData FindItem(uint aItemID)
    {
        if (_items.ContainsKey(aItemID))
            return _items[aItemID];

        return null;
    }

    public void OnDependenciesInjected()
    {
        ItemDataRequest getItems = RequestFactoryDependency.Create<ItemDataRequest>();

        getItems.SetAnswer(new ServiceAnswer<Dictionary<uint, ItemData>>(
                                HandleItemsReceived,
                                HandleItemsError));

        getItems.Execute();
    }

    void HandleItemsReceived(Dictionary<uint, ItemData> aItemInfo)
    {
        _items = aItemInfo;

        // The id list is a fresh copy of the received keys, so later dictionary changes do not
        // alter it.
        SetItemIds(new List<uint>(_items.Keys));

        _isLoaded = true;

        _onLoaded();

        // Reset after firing, so listeners that have already been called are never called again.
        _onLoaded = () => { };
    }

    void HandleItemsError(ServiceBehaviour aServiceBehaviour)
    {
        // On error the flag stays false, so listeners waiting in WhenLoaded are not called.
        ErrorWindow.ShowStandardErrorWindow(aServiceBehaviour);
    }
}
