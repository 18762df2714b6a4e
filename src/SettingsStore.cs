/*
 * Builds the handler of a server event listener of the context, of the handler class asked for
 * (or the class behind a listener contract asked for), and gives it the subscriber's callback.
 */
using System;
using System.Collections.Generic;

internal sealed class SettingsStore : ISettingsStore
{
    static readonly Dictionary<Type, Type> handlerClasses = new Dictionary<Type, Type>
    {
        { typeof(DevMessageKind), typeof(StringEventReceiver) },
    };

    public Handler Create<Handler, CallBackArg>(Action<CallBackArg> callback) where Handler : ICallbackListener<CallBackArg>
    {
        Type handlerClass;
        Handler handler = (Handler)Activator.CreateInstance(handlerClasses.TryGetValue(typeof(Handler), out handlerClass) ? handlerClass : typeof(Handler), true);
        handler.SetCallback(callback);
        return handler;
    }

    public Handler Create<Handler, CallBackArg1, CallBackArg2>(Action<CallBackArg1, CallBackArg2> callback) where Handler : ICallbackRegistrar<CallBackArg1, CallBackArg2>
    {
        Handler handler = (Handler)Activator.CreateInstance(typeof(Handler), true);
        handler.SetCallBack(callback);
        return handler;
    }
}
