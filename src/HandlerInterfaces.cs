/*
 * Callback and handler plumbing for the event system: factories that build typed handlers from a
 * callback, listener sources with one-shot and persistent listeners, a message bus, a command
 * builder, and holders that tie components to Svelto engines. Several factories share one shape,
 * Create<Handler, Arg>(callback), and differ only in the constraint on Handler, so a handler type
 * must meet the constraint of whichever factory builds it.
 */
using System;
using Svelto.Command;

internal interface ICallbackRegistrar<T0, T1> : IEntityView
{
    void SetCallBack(Action<T0, T1> callback);
}

internal interface ICallbackSource
{
    void StartService(Action callback);
}

internal interface ICameraRig
{
    /// <summary>
    /// Handler must derive from ActionSlot&lt;CallBackArg&gt; and, because of the new()
    /// constraint, have a public parameterless constructor.
    /// </summary>
    Handler Create<Handler, CallBackArg>(Action<CallBackArg> callback) where Handler : ActionSlot<CallBackArg>, new();
}

internal interface IViewFactoryProvider
{
    ViewFactory Create();
}

internal interface IMapNavigator
{
    Handler Create<Handler, CallBackArg>(Action<CallBackArg> callback) where Handler : ICallbackListener<CallBackArg>;
    Handler Create<Handler, CallBackArg1, CallbackArg2>(Action<CallBackArg1, CallbackArg2> callback) where Handler : ICallbackRegistrar<CallBackArg1, CallbackArg2>;
    /// <summary>
    /// This overload takes a plain Action with no argument and requires Handler to implement
    /// IDependentLoadable.
    /// </summary>
    Handler Create<Handler>(Action callback) where Handler : IDependentLoadable;
}

internal interface ISettingsStore
{
    Handler Create<Handler, CallBackArg>(Action<CallBackArg> callback) where Handler : ICallbackListener<CallBackArg>;
    Handler Create<Handler, CallBackArg1, CallBackArg2>(Action<CallBackArg1, CallBackArg2> callback) where Handler : ICallbackRegistrar<CallBackArg1, CallBackArg2>;
}

internal interface IHandlerRegistrar
{
    Handler Create<Handler, CallBackArg>(Action<CallBackArg> callback) where Handler : ICallbackListener<CallBackArg>;
    Handler Create<Handler, CallBackArg1, CallBackArg2>(Action<CallBackArg1, CallBackArg2> callback) where Handler : ICallbackRegistrar<CallBackArg1, CallBackArg2>;
}

internal interface IHandlerProvider
{
    MessageBus Create();
}

internal interface MessageBus
{
    /// <summary>
    /// TListener must be an ICallbackListener&lt;T&gt;, and the callback argument type T must match
    /// that listener.
    /// </summary>
    TListener Subscribe<TListener, T>(Action<T> callback) where TListener : ICallbackListener<T>;
    void AddListener(IEntityView view);
}

internal interface ICommandFactory
{
    /// <summary>
    /// This Build needs a public parameterless constructor; the overload below drops the new()
    /// constraint and takes an object array instead.
    /// </summary>
    TCommand Build<TCommand>() where TCommand : ICommand, new();
    TCommand Build<TCommand>(params object[] args) where TCommand : ICommand;
}

internal interface INodeHolder
{
    Svelto.ES.INode node { get; }
    /// <summary>
    /// engineRoot is write-only, so a holder can be given its root but never asked for it back.
    /// </summary>
    Svelto.ES.INodeEnginesRoot engineRoot { set; }
}

public interface IEntitySystemContext
{
    void AddComponent(Svelto.ES.Legacy.IComponent component);
    void RemoveComponent(Svelto.ES.Legacy.IComponent component);
}

internal interface IDependencyReceiver
{
    void AddIntBoolListener(Action<int, bool> listener);
    void RemoveIntBoolListener(Action<int, bool> listener);
}

internal interface FrameSource
{
    void SetValue(uint value);
    void AddValueListener(Action<uint> listener);
    void ResetValue();
}

internal interface IPlayerEventsComponent : Svelto.ES.Legacy.IComponent
{
    void AddOnStartListener(Action listener);
    void AddOnStopListener(Action listener);
    void AddOnPauseListener(Action listener);
    void AddOnResumeListener(Action listener);
    void Open();
    void Close();
    void SetInteractable(bool interactable);
}
