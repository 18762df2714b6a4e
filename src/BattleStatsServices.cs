/*
 * The requests of the battle's statistics and of the robot's offline save, made by the game's
 * service request factory.
 */
using Svelto.ServiceLayer;

internal interface BattleStatsServices
{
    TRequest Create<TRequest>() where TRequest : class;
    TRequest Create<TRequest, TDependency>(TDependency dependency) where TRequest : class, IServiceRequest<TDependency>;
}
