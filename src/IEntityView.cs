/*
 * A handler of server events that an event dispatcher registers, and the one kind that hands what
 * the event carries to a single callback set with SetCallback (ICallbackHandler is the same contract under the
 * name some handlers use).
 */
using System;

internal interface IEntityView
{
}

internal interface ICallbackListener<T> : IEntityView
{
    void SetCallback(Action<T> callback);
}

internal interface ICallbackHandler<T> : ICallbackListener<T>
{
}
