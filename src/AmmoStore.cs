/*
 * Keeps the player's rentals (LoadPlayerRentalsService), by slot, and the cost tiers of community
 * robots (IDataTask) as the server last sent them. A load asks for both; the callbacks waiting
 * for it run once both have arrived.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class AmmoStore : IAmmoStore
{
    Dictionary<uint, GarageSlotData2> _rentals = new Dictionary<uint, GarageSlotData2>();
    List<ValueSet> _costTiers = new List<ValueSet>();
    bool _loaded;
    bool _rentalsLoaded;
    bool _tiersLoaded;
    Action _onLoaded = delegate { };

    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    public void __na0575947d57f22235e403bd9()
    {
        _loaded = false;
        _rentalsLoaded = false;
        _tiersLoaded = false;

        LoadPlayerRentalsService rentalsRequest = RequestFactory.Create<LoadPlayerRentalsService>();
        rentalsRequest.SetAnswer(new ServiceAnswer<ItemBatch>(OnRentalsLoaded, OnLoadFailed));
        rentalsRequest.Execute();

        IDataTask tiersRequest = RequestFactory.Create<IDataTask>();
        tiersRequest.SetAnswer(new ServiceAnswer<CubeListResponse>(OnTiersLoaded, OnLoadFailed));
        tiersRequest.Execute();
    }

    public void __n4f5c5a5c7d579bf0a8abbaad(Action onLoaded)
    {
        if (_loaded)
        {
            onLoaded();
        }
        else
        {
            _onLoaded += onLoaded;
        }
    }

    public void __ne860b84a64fc5c94f66579c8(Action onLoaded)
    {
        _loaded = false;
        __n4f5c5a5c7d579bf0a8abbaad(onLoaded);
        __na0575947d57f22235e403bd9();
    }

    public Dictionary<uint, GarageSlotData2> __n3c8ce69f9ee68aff0e9a7218()
    {
        return _rentals;
    }

    public GarageSlotData2 __na9903f598917b89df305f062(uint slot)
    {
        return _rentals[slot];
    }

    public bool __n64bfde2b7febc403dca87d32(uint robotId, out DateTime rentedUntil)
    {
        foreach (GarageSlotData2 rental in _rentals.Values)
        {
            if (rental.abjt().GetId() == robotId)
            {
                rentedUntil = rental.abjv();
                return true;
            }
        }
        rentedUntil = default(DateTime);
        return false;
    }

    public List<ValueSet> __n099967b691801096d72e1857()
    {
        return _costTiers;
    }

    void OnRentalsLoaded(ItemBatch batch)
    {
        _rentals = new Dictionary<uint, GarageSlotData2>();
        foreach (GarageSlotData2 rental in batch.items)
        {
            rental.abjt().ResolveParent(_costTiers);
            _rentals[rental.abkb()] = rental;
        }
        _rentalsLoaded = true;
        OnPartLoaded();
    }

    void OnTiersLoaded(CubeListResponse response)
    {
        _costTiers = response.costTiers;
        foreach (GarageSlotData2 rental in _rentals.Values)
        {
            rental.abjt().ResolveParent(_costTiers);
        }
        _tiersLoaded = true;
        OnPartLoaded();
    }

    void OnPartLoaded()
    {
        if (_rentalsLoaded && _tiersLoaded)
        {
            _loaded = true;
            Action onLoaded = _onLoaded;
            _onLoaded = delegate { };
            onLoaded();
        }
    }

    void OnLoadFailed(ServiceBehaviour behaviour)
    {
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }
}
