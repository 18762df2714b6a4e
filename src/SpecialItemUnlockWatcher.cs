/*
 * Tracks the highest value among unlocked special items and hands it to listeners. The value is
 * first computed once the item lookup and the unlocked items have both loaded, and it is raised
 * when a newly unlocked special item has a higher value. m_Listeners starts as a no-op delegate,
 * so invoking it needs no null check, and after each notification it is swapped for another no-op,
 * dropping every subscriber. A listener is therefore called at most once: right away in Subscribe,
 * or when the first positive value arrives.
 */
using Svelto.IoC;
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class SpecialItemUnlockWatcher : ComponentBase2
{
    public SpecialItemUnlockWatcher()
    {
        m_Listeners = InitialListener;
    }

    [Inject]
    public ItemNameLookup ProgressService { private get; set; }

    [Inject]
    public IUnlockedItemsData UnlockedItems { private get; set; }

    public void Subscribe(Action<uint> listener)
    {
        // Zero means no value yet; once a value exists, the listener is called right away and not
        // stored.
        if (m_BestWeaponID > 0)
        {
            listener(m_BestWeaponID);
        }
        else
        {
            m_Listeners += listener;
        }
    }

    public void Unsubscribe(Action<uint> listener)
    {
        m_Listeners -= listener;
    }

    private static void InitialListener(uint message)
    {
    }

    private static void LoadedListener(uint message)
    {
    }

    private static void UnlockedListener(uint message)
    {
    }

    public void OnDependenciesInjected()
    {
        ProgressService.WhenLoaded(delegate
        {
            UnlockedItems.RunWhenUnlockedItemsLoaded = delegate
            {
                // Zero stands for none, so with no unlocked special item nothing is stored or
                // sent, and subscribers keep waiting.
                uint gear = 0;

                List<uint> specialIDsOfGroup = ProgressService.GetItemIds();
                for (int i = 0; i < specialIDsOfGroup.Count; i++)
                {
                    uint specialID = specialIDsOfGroup[i];
                    if (UnlockedItems.IsSpecialItemUnlocked(specialID))
                    {
                        uint value = ProgressService.GetItemValue(specialID);
                        if (value > gear)
                            gear = value;
                    }
                }

                if (gear > 0)
                {
                    m_BestWeaponID = gear;
                    m_Listeners(m_BestWeaponID);
                    m_Listeners = LoadedListener;
                }
            };

            // Only a higher value replaces the current best and notifies; unlocks of lower or
            // equal value are ignored.
            UnlockedItems.RunWhenItemUnlocked = delegate (uint itemId)
            {
                if (UnlockedItems.IsSpecialItemUnlocked(itemId))
                {
                    uint value = ProgressService.GetItemValue(itemId);
                    if (value > m_BestWeaponID)
                    {
                        m_BestWeaponID = value;
                        m_Listeners(m_BestWeaponID);
                        m_Listeners = UnlockedListener;
                    }
                }
            };
        }
        );
    }

    uint m_BestWeaponID;
    Action<uint> m_Listeners;
}
