/*
 * Bridges network events and commands in both directions. Outgoing, Handle serializes a message
 * and hands the bytes to the injected transport. Incoming, the Dispatch overloads that take bytes
 * or base64 look up the message class registered for the event, rebuild the message from the
 * bytes, stamp it with an id from the registry and send it through an inner command dispatcher.
 * The commands it reaches are the ones subscribed by the registration overloads.
 */
using System;
using System.Collections.Generic;
using Svelto.Command;
using Svelto.IoC;

internal sealed class NetworkEventSender : INetworkEventHandler
{
    /// <summary>
    /// Maps an event to the message class registered by Dispatch&lt;T&gt;(eventType, command);
    /// incoming events with no entry are dropped.
    /// </summary>
    private Dictionary<NetworkEvents.NetworkEvent, Type> _events = new Dictionary<NetworkEvents.NetworkEvent, Type>();

    private CommandDispatcher _innerECSGameMessageLayer;
    private EventDispatcher _transport;
    private IdRegistry _objectIds;

    public NetworkEventSender()
    {
        _innerECSGameMessageLayer = new CommandDispatcher();
    }

    [Inject]
    public EventDispatcher Transport
    {
        private get { return _transport; }
        set { _transport = value; }
    }

    [Inject]
    public IdRegistry ObjectIds
    {
        private get { return _objectIds; }
        set { _objectIds = value; }
    }

    public void Dispatch(NetworkEvents.NetworkEvent eventType, ICommand command)
    {
        _innerECSGameMessageLayer.SubscribeToMessageEvent<NetworkEvents.NetworkEvent>(eventType, command);
    }

    public void Dispatch<T>(NetworkEvents.NetworkEvent eventType, ICommand command) where T : SerializableData
    {
        _innerECSGameMessageLayer.SubscribeToMessageEvent<NetworkEvents.NetworkEvent>(eventType, command);
        // Registering the same event again replaces its message class.
        if (_events.ContainsKey(eventType))
            _events[eventType] = typeof(T);
        else
            _events.Add(eventType, typeof(T));
    }

    public void Handle(NetworkEvents.NetworkEvent eventType, SerializableData gameMessage)
    {
        byte[] bytes = gameMessage.Serialize();

        // Both Handle overloads pass 0 as the second argument; the view overload also passes the
        // message's view id.
        Transport.NetworkMessageReceived<int>(eventType, 0, bytes);
    }

    public void Handle(NetworkEvents.NetworkEvent eventType, NetworkViewMessage gameMessage)
    {
        byte[] bytes = gameMessage.Serialize();

        Transport.NetworkMessageReceived<int>(eventType, 0, bytes, gameMessage.ViewId);
    }

    public void Dispatch<T>(NetworkEvents.NetworkEvent eventType, T entityMsg, byte[] msg)
    {
        var msgType = ObjectIds.GetId<T>(entityMsg);

        if (_events.ContainsKey(eventType))
        {
            // A registered class not derived from SerializableData fires the event with no
            // payload.
            if (typeof(SerializableData).IsAssignableFrom(_events[eventType]))
            {
                // Activator.CreateInstance needs a public constructor on the registered class that
                // takes a byte array, or it throws MissingMethodException.
                SerializableData entityMsgType = Activator.CreateInstance(_events[eventType], new object[] { msg }) as SerializableData;
                entityMsgType.SequenceId = msgType;

                _innerECSGameMessageLayer.SendMessageEvent<NetworkEvents.NetworkEvent>(eventType, new object[] { entityMsgType });
            }
            else
                _innerECSGameMessageLayer.SendMessageEvent<NetworkEvents.NetworkEvent>(eventType);
        }
    }

    public void Dispatch<T>(NetworkEvents.NetworkEvent eventType, T entityMsg, byte[] msg, UnityEngine.NetworkViewID senderID)
    {
        var msgType = ObjectIds.GetId<T>(entityMsg);

        if (_events.ContainsKey(eventType))
        {
            // Unlike the overload above, there is no class check here, and the sender's view id is
            // also set.
            NetworkViewMessage entityMsgType = Activator.CreateInstance(_events[eventType], new object[] { msg }) as NetworkViewMessage;
            entityMsgType.ViewId = senderID;
            entityMsgType.SequenceId = msgType;

            _innerECSGameMessageLayer.SendMessageEvent<NetworkEvents.NetworkEvent>(eventType, new object[] { entityMsgType });
        }
    }

    public void Dispatch<T>(NetworkEvents.NetworkEvent eventType, T entityMsg, string base64Msg)
    {
        // Convert.FromBase64String throws FormatException on invalid input before anything is
        // dispatched.
        byte[] bytes = Convert.FromBase64String(base64Msg);

        this.Dispatch<T>(eventType, entityMsg, bytes);
    }

    public void Dispatch<T>(NetworkEvents.NetworkEvent eventType, T entityMsg, string base64Msg, UnityEngine.NetworkViewID senderID)
    {
        byte[] bytes = Convert.FromBase64String(base64Msg);

        this.Dispatch<T>(eventType, entityMsg, bytes, senderID);
    }
}
