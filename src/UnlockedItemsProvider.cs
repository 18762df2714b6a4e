/*
 * Holds the player's unlocked item IDs, which arrive through a service request, and answers
 * whether cubes and special items are unlocked. Callbacks registered before loading are queued and
 * run once on load. UnlockNodes appends IDs and raises OnNodesUnlocked. The query methods and
 * UnlockNodes need a completed load, since _unlockedItems is null until then.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class UnlockedItemsProvider : IUnlockedItemsData
{
    private List<uint> _unlockedItems;
    private Action _onItemsLoaded;
    private Action<uint> _onItemUnlocked;

    public UnlockedItemsProvider()
    {
        // No-op defaults let these delegates be invoked or combined without null checks.
        _onItemsLoaded = () => { };
        _onItemUnlocked = (uint id) => { };
        OnNodesUnlocked = (uint[] ids) => { };
    }

    public event Action<uint[]> OnNodesUnlocked;

    [Inject] public IServiceRequestFactory RequestFactory { private get; set; }
    [Inject] public ICubeCatalog Cubes { private get; set; }
    [Inject] public ItemNameLookup SpecialItems { private get; set; }

    public Action RunWhenUnlockedItemsLoaded
    {
        set
        {
            // After a load the action runs at once; before it, the action is queued for
            // OnItemsLoaded.
            if (_unlockedItems != null)
                value();
            else
                _onItemsLoaded += value;
        }
    }

    public Action<uint> RunWhenItemUnlocked
    {
        set { _onItemUnlocked += value; }
    }

    /// <summary>
    /// Unlike Refresh, this returns the request unexecuted, leaving execution to the caller.
    /// </summary>
    public IServiceRequest CreateLoadDataServiceRequest()
    {
        LoadItemsRequest request = RequestFactory.Create<LoadItemsRequest>();
        request.SetAnswer(new ServiceAnswer<List<uint>>(OnItemsLoaded, OnLoadFailed));
        return request;
    }

    public void Refresh(Action onLoaded)
    {
        // onLoaded is queued before the request runs, so it fires with this load's result.
        _onItemsLoaded += onLoaded;
        LoadItemsRequest request = RequestFactory.Create<LoadItemsRequest>();
        request.SetAnswer(new ServiceAnswer<List<uint>>(OnItemsLoaded, OnLoadFailed));
        request.ClearCache();
        request.Execute();
    }

    private void OnItemsLoaded(List<uint> items)
    {
        _unlockedItems = items;
        _onItemsLoaded();
        // Queued callbacks run once, then the queue is reset so a later load doesn't run them
        // again.
        _onItemsLoaded = () => { };
    }

    public void UnlockNodes(uint[] nodes)
    {
        _unlockedItems.AddRange(nodes);
        OnNodesUnlocked(nodes);
    }

    private void OnLoadFailed(ServiceBehaviour behaviour)
    {
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }

    /// <summary>
    /// An unlocking cube with ID 0 means none. Example: cube A names B as its unlocking cube and B
    /// names none. A then counts as unlocked when B's ID is in the list or B is always unlocked;
    /// A's own ID is not checked.
    /// </summary>
    public bool IsCubeUnlocked(CubeTypeID cube)
    {
        if (!Cubes.IsCubeValid((CubeTypeID)cube.ID))
            return false;

        CubeTypeID unlockingCube = Cubes.GetUnlockingCube(cube);
        if (unlockingCube.ID != 0u)
            return IsCubeUnlocked(unlockingCube);

        return _unlockedItems.Contains(cube.ID) || Cubes.IsCubeAlwaysUnlocked(cube);
    }

    public bool IsSpecialItemUnlocked(uint itemId)
    {
        // The ID must both be a known special item and be in the unlocked list.
        return SpecialItems.ContainsItem(itemId) && _unlockedItems.Contains(itemId);
    }
}
