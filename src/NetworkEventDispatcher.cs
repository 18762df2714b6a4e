/*
 * Sends network events to the handlers subscribed for each event, combining several handlers for
 * one event into a single multicast delegate.
 */
using System;
using System.Collections.Generic;

class NetworkEventDispatcher
{
    Dictionary<NetworkEvents.NetworkEvent, EventHandler> handlers = new Dictionary<NetworkEvents.NetworkEvent, EventHandler>();

    public void Subscribe(NetworkEvents.NetworkEvent networkEvent, EventHandler handler)
    {
        if (handlers.ContainsKey(networkEvent))
        {
            handlers[networkEvent] += handler;
        }
        else
        {
            handlers.Add(networkEvent, handler);
        }
    }

    public void Dispatch(NetworkEvents.NetworkEvent networkEvent, EventArgs args)
    {
        Utility.Console.Log(StringResolver.ResolveString(85311643) + networkEvent);
        EventHandler curHandler;
        if (handlers.TryGetValue(networkEvent, out curHandler))
        {
            // Handlers run synchronously in subscription order with a null sender; an event with
            // no subscribers is logged and then ignored.
            curHandler(null, args);
        }
    }

    public void Dispatch(NetworkEvents.NetworkEvent networkEvent)
    {
        Dispatch(networkEvent, EventArgs.Empty);
    }
};
