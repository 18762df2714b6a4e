/*
 * Routes Photon events to handlers keyed by event code, and keeps connect and disconnect callbacks
 * for a PhotonLobbyClient. RegisterEvent and UnregisterEvent add and remove handlers per code.
 * DispatchEvent invokes the combined delegate stored for an incoming event's code, and
 * RaiseConnect and RaiseDisconnect invoke the callbacks. ClearAndDetach drops every handler and
 * unregisters this dispatcher from the client.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ExitGames.Client.Photon;

class EventDispatcherBase
{
    protected PhotonLobbyClient client;
    Action _onConnect;
    Action _onDisconnect;
    Dictionary<int, Action<EventData>> _handlers = new Dictionary<int, Action<EventData>>();

    public EventDispatcherBase(PhotonLobbyClient lobbyClient)
    {
        client = lobbyClient;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddConnectHandler(Action handler)
    {
        _onConnect += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveConnectHandler(Action handler)
    {
        _onConnect -= handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddDisconnectHandler(Action handler)
    {
        _onDisconnect += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveDisconnectHandler(Action handler)
    {
        _onDisconnect -= handler;
    }

    public bool IsClientConnected()
    {
        return client.IsJoined();
    }

    public void ClearAndDetach()
    {
        _handlers.Clear();
        client.UnregisterRoom(this);
    }

    public void RegisterEvent(PhotonEventHandlerBase handler)
    {
        // The code is narrowed to a byte to match the byte event code that DispatchEvent looks up.
        // Several handlers for one code are combined into one multicast delegate.
        int code = (byte)handler.EventCode();

        if (_handlers.ContainsKey(code) == false)
        {
            _handlers.Add(code, handler.OnEvent);
            return;
        }

        _handlers[code] += handler.OnEvent;
    }

    public void UnregisterEvent(PhotonEventHandlerBase handler)
    {
        int code = (byte)handler.EventCode();

        if (_handlers.ContainsKey(code))
        {
            // With a single handler left, the whole entry is removed instead of subtracting the
            // handler, so no key is left mapped to a null delegate that DispatchEvent would then
            // call.
            if (_handlers[code].GetInvocationList().Length > 1)
                _handlers[code] -= handler.OnEvent;
            else
                _handlers.Remove(code);
        }
    }

    public void DispatchEvent(EventData eventData)
    {
        if (_handlers.ContainsKey(eventData.Code))
            _handlers[eventData.Code](eventData);
    }

    public void RaiseConnect()
    {
        if (_onConnect != null)
            _onConnect();
    }

    public void RaiseDisconnect()
    {
        if (_onDisconnect != null)
            _onDisconnect();
    }
}
