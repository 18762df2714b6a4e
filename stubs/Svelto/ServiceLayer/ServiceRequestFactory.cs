/*
 * Stand-in for the framework's request factory base (Svelto.ServiceLayer): a project factory
 * derives from it and relates each request interface to the class that serves it. Create builds
 * a fresh request of the related class (or of the class asked for, when it is concrete) and, in
 * the two-argument form, injects the dependency into it.
 */
using System;
using System.Collections.Generic;

namespace Svelto.ServiceLayer
{
    public abstract class ServiceRequestFactory : IServiceRequestFactory
    {
        readonly Dictionary<Type, Func<object>> _relations = new Dictionary<Type, Func<object>>();

        protected void AddRelation<TRequest, TImplementation>() where TImplementation : class, TRequest, new()
        {
            _relations[typeof(TRequest)] = () => new TImplementation();
        }

        /// <summary>Relates a request interface to a class that is injected with a TDependency.</summary>
        protected void AddRelation<TRequest, TImplementation, TDependency>() where TImplementation : class, TRequest, IServiceRequest<TDependency>, new()
        {
            _relations[typeof(TRequest)] = () => new TImplementation();
        }

        public TRequest Create<TRequest>() where TRequest : class
        {
            Func<object> constructor;
            if (_relations.TryGetValue(typeof(TRequest), out constructor))
            {
                return (TRequest)constructor();
            }

            Type type = typeof(TRequest);
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ArgumentException("Svelto.ServiceLayer: no request class is related to " + type.FullName);
            }

            return (TRequest)Activator.CreateInstance(type, true);
        }

        public TRequest Create<TRequest, TDependency>(TDependency dependency) where TRequest : class, IServiceRequest<TDependency>
        {
            TRequest request = Create<TRequest>();
            request.Inject(dependency);

            return request;
        }
    }
}
