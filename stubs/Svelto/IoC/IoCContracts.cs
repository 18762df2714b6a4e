/*
 * Stand-in for the framework's Svelto.IoC contracts: the [Inject] attribute that marks a
 * property to be filled by the container, the callback an object gets once its dependencies
 * are in, the container itself and the binder that Bind<T>() returns.
 */
using System;

namespace Svelto.IoC
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class InjectAttribute : Attribute
    {
    }

    /// <summary>
    /// Objects that want to know when the container has filled their [Inject] members.
    /// </summary>
    public interface IInjectable
    {
        void OnDependenciesInjected();
    }

    public interface IContainer
    {
        IBinder<TContract> Bind<TContract>() where TContract : class;
        void BindSelf<TContract>() where TContract : class;
        TContract Build<TContract>() where TContract : class;
        TObject Inject<TObject>(TObject instance);
    }

    public interface IBinder<TContract> where TContract : class
    {
        /// <summary>The contract resolves to the one instance of T the container builds on first use.</summary>
        void AsSingle<T>() where T : class, TContract;

        /// <summary>The contract resolves to the given instance.</summary>
        void AsSingle<T>(T instance) where T : class, TContract;
    }
}
