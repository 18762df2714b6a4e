/*
 * Makes the handlers of events: a handler of the given kind that calls back with what the event
 * carries.
 */
using System;

internal sealed class CameraRig : ICameraRig
{
    public Handler Create<Handler, CallBackArg>(Action<CallBackArg> callback) where Handler : ActionSlot<CallBackArg>, new()
    {
        Handler handler = new Handler();
        handler.SetCallback(callback);
        return handler;
    }
}
