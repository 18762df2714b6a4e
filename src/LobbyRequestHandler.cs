/*
 * The multiplayer client's network events. Commands are bound to the events the game server
 * sends, each with the type of data it carries; an event that arrives is read into that type and
 * its commands run. The events the client sends go to the server through the scene's network
 * client.
 */
using System;
using System.Collections.Generic;
using NetworkEvents;
using Svelto.Command;
using Svelto.IoC;

internal sealed class LobbyRequestHandler : INetworkEventHandler
{
    readonly Dictionary<NetworkEvent, Type> _dataTypes = new Dictionary<NetworkEvent, Type>();
    readonly CommandDispatcher _commands = new CommandDispatcher();
    NetworkMachineSyncUnityClient _server;

    [Inject]
    public IdRegistry benchmarkClientData { private get; set; }

    public void Dispatch(NetworkEvent networkEvent, ICommand command)
    {
        _commands.Register(networkEvent, command);
    }

    public void Dispatch<T>(NetworkEvent networkEvent, ICommand command) where T : SerializableData
    {
        _commands.Register(networkEvent, command);
        _dataTypes[networkEvent] = typeof(T);
    }

    public void Handle(NetworkEvent networkEvent, SerializableData data)
    {
        Server().SendToServer(networkEvent, data.Serialize());
    }

    public void Handle(NetworkEvent networkEvent, NetworkViewMessage message)
    {
        Server().SendToServer(networkEvent, message.Serialize(), message.ViewId);
    }

    /// <summary>
    /// An event arrived from the game server.
    /// </summary>
    public void Dispatch<T>(NetworkEvent networkEvent, T sender, byte[] data)
    {
        Type dataType;
        if (!_dataTypes.TryGetValue(networkEvent, out dataType))
        {
            _commands.Dispatch(networkEvent);
            return;
        }
        SerializableData message = (SerializableData)Activator.CreateInstance(dataType, new object[] { data });
        message.SequenceId = benchmarkClientData.GetId(sender);
        _commands.Dispatch(networkEvent, message);
    }

    NetworkMachineSyncUnityClient Server()
    {
        if (_server == null)
        {
            _server = SceneObjectLocator.GetInstance().Find<NetworkMachineSyncUnityClient>();
        }
        return _server;
    }
}
