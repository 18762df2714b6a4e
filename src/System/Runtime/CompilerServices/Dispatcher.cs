/*
 * Lets an owner notify observers of a value. Dispatcher calls every subscribed Action with the
 * owner and the value, and DispatcherOnChange does so only when a newly set value differs from the
 * last one. The two attributes at the top declare, under their full names, the types that mark
 * extension and iterator methods, for frameworks that lack them.
 */
using System;
using System.Collections.Generic;
namespace System.Runtime.CompilerServices {
	[AttributeUsageAttribute (AttributeTargets.All)]
	internal class ExtensionAttribute : Attribute {}
}
 
namespace System.Runtime.CompilerServices {
	[AttributeUsageAttribute (AttributeTargets.Method | AttributeTargets.Class)]
	internal class IteratorStateMachineAttribute : Attribute {
		public IteratorStateMachineAttribute (Type t) {}
	}
}
 
/// <summary>
/// Models a dispatcher to dispatch events on changes of property
/// </summary>
public class DispatcherOnChange<S, T> : Dispatcher<S, T>
{
    private T _value;
    public DispatcherOnChange (S owner) : base(owner) { }
    public T value
    {
        set
        {
            // Compared against the last stored value, which starts as default(T), so setting
            // default(T) first dispatches nothing.
            if (!EqualityComparer<T>.Default.Equals(value, this._value))
            {
                this._value = value;
                Dispatch(value);
            }
        }
    }
}


/// <summary>
/// A dispatcher class to dispatch T statefully
/// </summary>
/// <typeparam name="S">owner of the immutable T</typeparam>
/// <typeparam name="T">the immutable</typeparam>
public class Dispatcher<S, T>
{
    /// <summary>
    /// Private, so every dispatcher has an owner to pass to observers.
    /// </summary>
    private Dispatcher() {}
    
    public Dispatcher(S owner) {
        _owner = owner;
    }
    
    public event Action<S, T> observers
    {
        // Synchronized accessors lock on the instance, so concurrent subscriptions cannot
        // overwrite each other.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
            _observers += value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
            _observers -= value;
        }
    }

    public virtual void Dispatch(T value)
    {
        if(_observers != null)
            _observers(_owner, value);
    }

    S _owner;
    Action<S, T> _observers;
}
