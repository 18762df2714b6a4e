/*
 * Once dependencies are injected, fires a data request and keeps the returned pair for GetResult;
 * a failure opens the standard error window.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class RemoteDataPresenter : ComponentBase2
{
    private UintPair _result;

    [Inject] public IServiceRequestFactory RequestFactory { private get; set; }

    public void OnDependenciesInjected()
    {
        IServiceRequest request = RequestFactory.Create<FetchDataRequest>().SetAnswer(new ServiceAnswer<UintPair>(OnDataReceived, OnRequestFailed));
        request.Execute();
    }

    public UintPair GetResult()
    {
        // Returns whatever _result holds. Before OnDataReceived has run, that is the field's
        // default value.
        return _result;
    }

    private void OnDataReceived(UintPair result)
    {
        _result = result;
    }

    private void OnRequestFailed(ServiceBehaviour behaviour)
    {
        ErrorWindow.ShowStandardErrorWindow(behaviour);
    }
}
