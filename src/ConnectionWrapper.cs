/*
 * Wraps a PlayerIO Connection so callers can attach and detach message and disconnect handlers,
 * send messages, check whether the link is up and disconnect.
 */
using PlayerIOClient;

sealed class ConnectionWrapper
{
    Connection connection;

    public ConnectionWrapper(Connection connection)
    {
        this.connection = connection;
    }

    public void AddMessageHandler(MessageReceivedEventHandler handler)
    {
        connection.AddOnMessage(handler);
    }

    public void AddDisconnectHandler(DisconnectEventHandler handler)
    {
        connection.AddOnDisconnect(handler);
    }

    /// <summary>
    /// Unsubscribes from the connection events directly, so pass the same delegate instances that
    /// were added.
    /// </summary>
    public void RemoveHandlers(MessageReceivedEventHandler messageHandler, DisconnectEventHandler disconnectHandler)
    {
        connection.OnMessage -= messageHandler;
        connection.OnDisconnect -= disconnectHandler;
    }

    public void Send(Message message)
    {
        connection.Send(message);
    }

    public bool IsConnected()
    {
        // Returns false for a null connection instead of throwing.
        return connection != null && connection.Connected;
    }

    /// <summary>
    /// The room is no longer the one to be in: leaves it.
    /// </summary>
    public void Leave()
    {
        connection.Disconnect();
    }
}
