/*
 * Stand-in for the framework's IoC container (Svelto.IoC): contracts are bound to a class the
 * container builds once on first use (AsSingle<T>(), BindSelf<T>()) or to a given instance
 * (AsSingle<T>(instance)). Building an object fills every [Inject] property with the instance its
 * contract resolves to, building those on demand with their own dependencies, and then calls
 * IInjectable.OnDependenciesInjected. There is one instance of each class per container, shared by
 * every contract bound to that class. A concrete class that was never bound is built the same way
 * when it is asked for. IContainer resolves to the container itself.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Svelto.IoC
{
    public class Container : IContainer
    {
        readonly Dictionary<Type, Binding> _bindings = new Dictionary<Type, Binding>();
        readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        readonly HashSet<object> _unfilledInstances = new HashSet<object>(ReferenceEqualityComparer.Instance);

        static readonly Dictionary<Type, PropertyInfo[]> _injectableProperties = new Dictionary<Type, PropertyInfo[]>();

        public IBinder<TContract> Bind<TContract>() where TContract : class
        {
            return new Binder<TContract>(this);
        }

        public void BindSelf<TContract>() where TContract : class
        {
            _bindings[typeof(TContract)] = new Binding(typeof(TContract));
        }

        public TContract Build<TContract>() where TContract : class
        {
            return (TContract)Resolve(typeof(TContract), null);
        }

        public TObject Inject<TObject>(TObject instance)
        {
            if (instance != null)
            {
                InjectInto(instance);
            }

            return instance;
        }

        /// <summary>
        /// Called once for every object the container has built and filled. ContextContainer
        /// registers them with the context notifier here.
        /// </summary>
        protected virtual void OnInstanceBuilt(object instance)
        {
        }

        void BindToType(Type contract, Type implementation)
        {
            _bindings[contract] = new Binding(implementation);
        }

        void BindToInstance(Type contract, object instance)
        {
            _bindings[contract] = new Binding(instance);

            if (instance != null)
            {
                // A given instance gets its own [Inject] properties filled the first time it is
                // handed out, so that it may depend on contracts bound after it.
                _unfilledInstances.Add(instance);

                if (_singles.ContainsKey(instance.GetType()) == false)
                {
                    _singles[instance.GetType()] = instance;
                }
            }
        }

        object Resolve(Type contract, Type requester)
        {
            if (contract == typeof(IContainer))
            {
                return this;
            }

            Binding binding;
            if (_bindings.TryGetValue(contract, out binding))
            {
                if (binding.implementation == null)
                {
                    return Deliver(binding.instance);
                }

                return GetSingle(binding.implementation, contract, requester);
            }

            if (IsBuildable(contract))
            {
                return GetSingle(contract, contract, requester);
            }

            ReportUnresolved(contract, requester, "it is not bound");

            return null;
        }

        object GetSingle(Type implementation, Type contract, Type requester)
        {
            object instance;
            if (_singles.TryGetValue(implementation, out instance))
            {
                return Deliver(instance);
            }

            if (IsBuildable(implementation) == false)
            {
                ReportUnresolved(contract, requester, implementation.FullName + " cannot be built");

                return null;
            }

            try
            {
                instance = Activator.CreateInstance(implementation, true);
            }
            catch (MissingMethodException)
            {
                ReportUnresolved(contract, requester, implementation.FullName + " has no parameterless constructor");

                return null;
            }
            catch (TargetInvocationException e)
            {
                throw new Exception("Svelto.IoC: the constructor of " + implementation.FullName + " failed", e.InnerException);
            }

            // Stored before its dependencies are filled, so that a cycle of dependencies resolves
            // to this same instance.
            _singles[implementation] = instance;

            InjectInto(instance);

            OnInstanceBuilt(instance);

            return instance;
        }

        object Deliver(object instance)
        {
            if (instance != null && _unfilledInstances.Remove(instance))
            {
                InjectInto(instance);
            }

            return instance;
        }

        void InjectInto(object instance)
        {
            Type type = instance.GetType();
            PropertyInfo[] properties = GetInjectableProperties(type);

            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo property = properties[i];
                object dependency = Resolve(property.PropertyType, type);

                if (dependency != null)
                {
                    property.SetValue(instance, dependency, null);
                }
            }

            IInjectable injectable = instance as IInjectable;
            if (injectable != null)
            {
                try
                {
                    injectable.OnDependenciesInjected();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        static bool IsBuildable(Type type)
        {
            return type.IsClass && type.IsAbstract == false && type.ContainsGenericParameters == false &&
                   typeof(UnityEngine.Object).IsAssignableFrom(type) == false;
        }

        static void ReportUnresolved(Type contract, Type requester, string reason)
        {
            string message = "Svelto.IoC: cannot resolve " + contract.FullName + ": " + reason;
            if (requester != null)
            {
                message += " (needed by " + requester.FullName + ")";
            }

            UnityEngine.Debug.LogError(message);
        }

        static PropertyInfo[] GetInjectableProperties(Type type)
        {
            lock (_injectableProperties)
            {
                PropertyInfo[] properties;
                if (_injectableProperties.TryGetValue(type, out properties))
                {
                    return properties;
                }

                List<PropertyInfo> found = new List<PropertyInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

                for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
                {
                    PropertyInfo[] declared = current.GetProperties(flags);
                    for (int i = 0; i < declared.Length; i++)
                    {
                        PropertyInfo property = declared[i];
                        if (property.IsDefined(typeof(InjectAttribute), true) && property.GetSetMethod(true) != null)
                        {
                            found.Add(property);
                        }
                    }
                }

                properties = found.ToArray();
                _injectableProperties[type] = properties;

                return properties;
            }
        }

        sealed class Binding
        {
            public readonly Type implementation;
            public readonly object instance;

            public Binding(Type implementation)
            {
                this.implementation = implementation;
            }

            public Binding(object instance)
            {
                this.instance = instance;
            }
        }

        sealed class Binder<TContract> : IBinder<TContract> where TContract : class
        {
            readonly Container _container;

            public Binder(Container container)
            {
                _container = container;
            }

            public void AsSingle<T>() where T : class, TContract
            {
                _container.BindToType(typeof(TContract), typeof(T));
            }

            public void AsSingle<T>(T instance) where T : class, TContract
            {
                _container.BindToInstance(typeof(TContract), instance);
            }
        }
    }
}
