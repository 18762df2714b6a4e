/*
 * On click, selects this button's cube type if the inventory holds at least one of it, logs an
 * analytics event and bubbles a change signal up from this transform; otherwise it plays an error
 * sound. Holder and inventory are injected.
 */
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

public sealed class SetCurrentCubeTypeCommand : MonoBehaviour
{
    public CubeTypeID cube;
    
    BubbleSignal<IChainRoot> _changeCubeTypeSignal;

    ICubeHolder _cubeHolder;
    ICubeInventory _inventory;
    
    [Inject]
    internal ICubeHolder CubeHolder
    {
        private get
        {
            return _cubeHolder;
        }
        set
        {
            _cubeHolder = value;
        }
    }

    [Inject]
    internal ICubeInventory Inventory
    {
        private get
        {
            return _inventory;
        }
        set
        {
            _inventory = value;
        }
    }
    
    void Awake()
    {
        // Built from this transform so the dispatch bubbles up from this object.
        _changeCubeTypeSignal = new BubbleSignal<IChainRoot>(transform);
    }
    
    void OnClick()
    {
        // Clicks are ignored while no holder is injected; Inventory is assumed present once the
        // holder is.
        if (CubeHolder != null)
        {
            if (Inventory.GetCubeCount(cube) > 0)
            {
                CubeHolder.selectedCubeID = cube;
            
                AnalyticsEvents.LogInventoryOpened();
                _changeCubeTypeSignal.Dispatch(cube);
            }
            else
            {
                Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonError));
            }
        }
    }
}
