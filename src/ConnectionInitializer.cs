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
            if (_handler.Target != null)
            {
                session.AddMessageHandler(new MessageReceivedEventHandler((_handler.Target as StubMessageHandler).HandleMessage));
                session.AddDisconnectHandler(new DisconnectEventHandler((_handler.Target as StubMessageHandler).HandleMessage));
            }
            else
            {
                LobbyNetwork.GetInstance().RemoveRoomListener(AttachHandlers);
            }
        }
    }
}
