/*
 * Builds the handler of a server event listener of the context, of the handler class asked for,
 * and gives it the subscriber's callback.
 */
using System;

internal sealed class HandlerRegistrar : IHandlerRegistrar
{
    public Handler Create<Handler, CallBackArg>(Action<CallBackArg> callback) where Handler : ICallbackListener<CallBackArg>
    {
        Handler handler = (Handler)Activator.CreateInstance(typeof(Handler), true);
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
