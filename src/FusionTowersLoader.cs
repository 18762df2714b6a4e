/*
 * Requests tower upgrade data as soon as dependencies are injected and keeps the answer for later
 * lookups. Until that answer arrives, GetData returns null and GetUpgradeData fails on the null
 * _fusionTowersData.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

#pragma warning disable

#pragma warning restore
internal sealed class FusionTowersLoader : ComponentBase2
{
    FusionTowersData _fusionTowersData;
    IServiceRequestFactory _serviceRequestFactory;

    [Inject]
    internal IServiceRequestFactory RequestFactory
    {
        private get { return _serviceRequestFactory; }
        set { _serviceRequestFactory = value; }
    }

    public void OnDependenciesInjected()
    {
        RequestUpgradeDataForUI();
    }

    internal FusionTowersUpgradeData GetUpgradeData(uint upgrade)
    {
        return _fusionTowersData.upgradeData[upgrade];
    }

    internal FusionTowersData GetData()
    {
        return _fusionTowersData;
    }

    private void RequestUpgradeDataForUI()
    {
        IServiceResultHandler loadFusionTowersDataRequest = RequestFactory.Create<IServiceResultHandler>();
        // The callback replaces _fusionTowersData wholesale each time an answer arrives.
        loadFusionTowersDataRequest.SetAnswer(new ServiceAnswer<FusionTowersData>(data =>
        {
            _fusionTowersData = data;
        }));
        ((IServiceRequest)loadFusionTowersDataRequest).Execute();
    }
}
