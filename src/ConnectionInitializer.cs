/*
 * Creates a message handler and registers a lobby room listener. For each room session, the
 * listener attaches the handler's HandleMessage to both messages and disconnects, while holding
 * the handler only through a weak reference.
 */
using System;
using PlayerIOClient;

internal sealed class ConnectionInitializer : IMapView
{
    public IMessageHandler Create()
    {
        StubMessageHandler handler = new StubMessageHandler();
        WeakConnectionHandler weakHandler = new WeakConnectionHandler(handler);
        LobbyNetwork.GetInstance().AddRoomListener(weakHandler.AttachHandlers);
        return handler;
    }

    private sealed class WeakConnectionHandler
    {
        private WeakReference _handler;

        internal WeakConnectionHandler(StubMessageHandler handler)
        {
            _handler = new WeakReference(handler);
        }

        internal void AttachHandlers(ConnectionWrapper session)
        {
            // Once the handler has been collected, the listener unregisters itself instead of
            // attaching anything.
            StubMessageHandler target = _handler.Target as StubMessageHandler;
            if (target != null)
            {
                session.AddMessageHandler(new MessageReceivedEventHandler(target.HandleMessage));
                session.AddDisconnectHandler(new DisconnectEventHandler(target.HandleMessage));
            }
            else
            {
                LobbyNetwork.GetInstance().RemoveRoomListener(AttachHandlers);
            }
        }
    }
}
