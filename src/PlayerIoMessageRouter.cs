/*
 * Sends messages over a PlayerIO connection and routes incoming messages to handlers by message
 * type. RegisterHandlers maps each given type, plus two fixed resolved types, to one handler.
 * DispatchMessage calls the handler for a message's type and then removes that mapping, so each
 * registration handles only one message; unknown types are ignored.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;

sealed class PlayerIoMessageRouter
{
	Connection conn;
	Client playerIOClient;
	Dictionary<string, Action<object, Message>> apiCallback = new Dictionary<string, Action<object, Message>>();

	public PlayerIoMessageRouter(Connection connection, Client playerIOClient)
	{
		conn = connection;
		SetClient(playerIOClient);
	}

    public Client GetClient()
    {
        return playerIOClient;
    }

    void SetClient(Client value)
    {
        playerIOClient = value;
    }

    public void RegisterHandlers(string[] types, Action<object, Message> handler)
	{
		foreach (string type in types) {
			// Dictionary.Add throws ArgumentException on a type that is already registered,
			// including the two fixed types on a second call made before both have been
			// dispatched.
			apiCallback.Add(type, handler);
		}

		apiCallback.Add(StringResolver.ResolveString(85315899), handler);
		apiCallback.Add(StringResolver.ResolveString(85315886), handler);
	}

	public void SendWithCallback(Message message, Action<Exception> errorCallback)
	{
		// Sending on a closed connection throws InitializationException instead of queueing the
		// message.
		if (!conn.Connected) {
			throw new InitializationException();
		}

		ConnectionSession callback = new ConnectionSession(this, conn, errorCallback);
		// The session ID goes in as the message's last parameter.
		message.Add(callback.GetSessionId());
		conn.Send(message);
	}
	
    internal void DispatchMessage(object sender, Message message)
    {
        if (apiCallback.ContainsKey(message.Type)) {
            apiCallback[message.Type](sender, message);
            apiCallback.Remove(message.Type);
        }
    }
}
