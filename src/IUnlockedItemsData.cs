/*
 * Unlocked-items store: it builds a service request that loads its data, unlocks nodes by id,
 * answers whether a cube or special item is unlocked, refreshes with a callback, and notifies
 * listeners when items load or unlock.
 */
using System;
using Svelto.ServiceLayer;

public interface IUnlockedItemsData
{
    event Action<uint[]> OnNodesUnlocked;

    Action RunWhenUnlockedItemsLoaded { set; }

    Action<uint> RunWhenItemUnlocked { set; }

    void UnlockNodes(uint[] newlyUnlockedNodes);

    IServiceRequest CreateLoadDataServiceRequest();

    bool IsCubeUnlocked(CubeTypeID id);

    bool IsSpecialItemUnlocked(uint id);

    void Refresh(Action refreshCallback);
}
