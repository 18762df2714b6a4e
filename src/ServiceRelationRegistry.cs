/*
 * Makes the statistics and save requests with the context's service request factory.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class ServiceRelationRegistry : BattleStatsServices, IServiceRequestFactory
{
    [Inject]
    internal IServiceRequestFactory RequestFactory { private get; set; }

    public TRequest Create<TRequest>() where TRequest : class
    {
        return RequestFactory.Create<TRequest>();
    }

    public TRequest Create<TRequest, TDependency>(TDependency dependency) where TRequest : class, IServiceRequest<TDependency>
    {
        return RequestFactory.Create<TRequest, TDependency>(dependency);
    }
}
