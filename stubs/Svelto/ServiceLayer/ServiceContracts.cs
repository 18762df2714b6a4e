/*
 * Stand-in for the framework's Svelto.ServiceLayer contracts: a request is executed; a request
 * with a dependency is handed it with Inject; a request that answers is given its answer with
 * SetAnswer. An answer carries the callback for success and, through IServiceFailedAnswer, the
 * one for failure, which receives the request's ServiceBehaviour.
 */
using System;

namespace Svelto.ServiceLayer
{
    public interface IServiceRequest
    {
        void Execute();
    }

    public interface IServiceRequest<TDependency> : IServiceRequest
    {
        void Inject(TDependency registerData);
    }

    public interface IServiceFailedAnswer
    {
        Action<ServiceBehaviour> failed { get; }
    }

    public interface IServiceAnswer : IServiceFailedAnswer
    {
        Action succeed { get; }
    }

    public interface IServiceAnswer<TAnswer> : IServiceFailedAnswer
    {
        Action<TAnswer> succeed { get; }
    }

    public interface IAnswerOnComplete
    {
        IServiceRequest SetAnswer(IServiceAnswer answer);
    }

    public interface IAnswerOnComplete<TAnswer>
    {
        IServiceRequest SetAnswer(IServiceAnswer<TAnswer> answer);
    }

    public interface IServiceRequestFactory
    {
        TRequest Create<TRequest>() where TRequest : class;
        TRequest Create<TRequest, TDependency>(TDependency dependency) where TRequest : class, IServiceRequest<TDependency>;
    }
}
