/// <summary>
/// Requests tier data once dependencies are injected and hands it to subscribers of two callbacks:
/// one receives durations, item ids, counts and labels, the other the levels list. Subscribers
/// registered before the data arrives are queued in events and called when it loads. Later
/// subscribers are called at once with the stored data. On failure a standard error window is shown
/// and queued subscribers stay waiting.
/// </summary>
internal sealed class TierDataProvider : ComponentBase2, ITierData
{
    event System.Action<System.Collections.Generic.List<float>, System.Collections.Generic.List<uint>, System.Collections.Generic.List<uint>, System.Collections.Generic.List<string>> _onRegisterOnTierDataLoaded;
    event System.Action<System.Collections.Generic.List<uint>> _onRegisterOnFusionShieldTierDataLoaded;

    SampleBuffers _tierData;
    Svelto.ServiceLayer.IServiceRequestFactory serviceRequestFactory;

    public TierDataProvider()
    {
        // Empty starting handlers make invoking the events safe even with no subscribers.
        this._onRegisterOnTierDataLoaded = (tierIds, ranks, tierReward, tierWeapon) => { };
        this._onRegisterOnFusionShieldTierDataLoaded = (tierReward) => { };
    }

    [Svelto.IoC.Inject]
    public Svelto.ServiceLayer.IServiceRequestFactory RequestFactory
    {
        private get { return serviceRequestFactory; }
        set { serviceRequestFactory = value; }
    }

    public void OnDependenciesInjected()
    {
        // The request is created and executed straight away; its answer goes to OnRobotTierLoad or
        // OnRobotTierLoadFail.
        var serviceRequest =
            this.RequestFactory.Create<MarketRequest>().
            SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<SampleBuffers>(this.OnRobotTierLoad, this.OnRobotTierLoadFail));

        serviceRequest.Execute();
    }

    public void RegisterOnTierDataLoaded(System.Action<System.Collections.Generic.List<float>, System.Collections.Generic.List<uint>, System.Collections.Generic.List<uint>, System.Collections.Generic.List<string>> action)
    {
        // Once data is stored the event is bypassed, so late subscribers are called synchronously
        // inside this call.
        if (_tierData != null)
            action(_tierData.Durations, _tierData.ItemIds, _tierData.Counts, _tierData.Labels);
        else
            this._onRegisterOnTierDataLoaded += action;
    }

    public void RegisterOnFusionShieldTierDataLoaded(System.Action<System.Collections.Generic.List<uint>> action)
    {
        if (_tierData != null)
            action(_tierData.Levels);
        else
            this._onRegisterOnFusionShieldTierDataLoaded += action;
    }

    void OnRobotTierLoad(SampleBuffers data)
    {
        this._tierData = data;

        this._onRegisterOnTierDataLoaded(this._tierData.Durations, this._tierData.ItemIds, this._tierData.Counts, this._tierData.Labels);
        // Replacing the event with a static no-op drops the queued subscribers, so each is called
        // once and is no longer referenced.
        this._onRegisterOnTierDataLoaded = OnRegisterOnTierDataLoaded;

        this._onRegisterOnFusionShieldTierDataLoaded(this._tierData.Levels);
        this._onRegisterOnFusionShieldTierDataLoaded = OnRegisterOnFusionShieldTierDataLoaded;
    }

    void OnRobotTierLoadFail(Svelto.ServiceLayer.ServiceBehaviour behaviour)
    {
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }

    /// <summary>
    /// No-op handlers used only to reset the events after loading.
    /// </summary>
    static void OnRegisterOnTierDataLoaded(System.Collections.Generic.List<float> ranks, System.Collections.Generic.List<uint> tierIds, System.Collections.Generic.List<uint> tierReward, System.Collections.Generic.List<string> tierWeapon)
    {
    }

    static void OnRegisterOnFusionShieldTierDataLoaded(System.Collections.Generic.List<uint> weaponSlots)
    {
    }
}
