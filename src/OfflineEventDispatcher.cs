/*
 * The game server of the offline battles (practice against the AI, test mode), played by the
 * client itself. The events the client sends arrive here and the server's answers go back to the
 * client's network event handler: the player is taken into the battle, the game guid is accepted,
 * spawn and respawn points come from the map's spawn points, bonuses are flushed at once, and each
 * shot at a player is confirmed as sent.
 */
using NetworkEvents;
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;

internal sealed class OfflineEventDispatcher : EventDispatcher
{
    const int LocalPlayerId = 0;
    const int LocalTeam = 0;

    [Inject]
    internal INetworkEventHandler Client { private get; set; }

    [Inject]
    internal SpawnPointProvider SpawnPoints { private get; set; }

    /// <summary>
    /// Takes the local player into the battle.
    /// </summary>
    public void AcceptLocalPlayer()
    {
        Answer(NetworkEvent.OnConnectedToRoom, new EnemySpottedEvent(LocalPlayerId));
    }

    public void NetworkMessageReceived<T>(NetworkEvent networkEvent, T sender, byte[] data)
    {
        switch (networkEvent)
        {
            case NetworkEvent.ValidateGameGuid:
                Answer(NetworkEvent.GameGuidValidated, new EnemySpottedEvent(LocalPlayerId));
                break;
            case NetworkEvent.RequestSpawnPoint:
                Answer(NetworkEvent.FreeSpawnPoint, SpawnPoint());
                break;
            case NetworkEvent.RequestRespawnPoint:
                Answer(NetworkEvent.FreeRespawnPoint, SpawnPoint());
                break;
            case NetworkEvent.BonusFlushRequest:
                Answer(NetworkEvent.BonusesFlushDone, new SerializableData());
                break;
            case NetworkEvent.FireWeaponAtPlayer:
                Client.Dispatch(NetworkEvent.DestroyCube, LocalPlayerId, data);
                break;
        }
    }

    public void NetworkMessageReceived<T>(NetworkEvent networkEvent, T sender, byte[] data, NetworkViewID viewId)
    {
        NetworkMessageReceived(networkEvent, sender, data);
    }

    public void RegisterCommand(NetworkEvent networkEvent, ICommand command)
    {
        Client.Dispatch(networkEvent, command);
    }

    public void RegisterCommand<T>(NetworkEvent networkEvent, ICommand command) where T : SerializableData
    {
        Client.Dispatch<T>(networkEvent, command);
    }

    public void SendToPeer(NetworkEvent networkEvent, int peerId, SerializableData data)
    {
        Answer(networkEvent, data);
    }

    public void SendToPlayers(NetworkEvent networkEvent, int[] playerIds, SerializableData data)
    {
        Answer(networkEvent, data);
    }

    public void Broadcast(NetworkEvent networkEvent, SerializableData data)
    {
        Answer(networkEvent, data);
    }

    public void SendToClient(NetworkEvent networkEvent, int clientId, SerializableData data)
    {
        Answer(networkEvent, data);
    }

    public void SendData<T>(NetworkEvent networkEvent, T target, byte[] data)
    {
        Client.Dispatch(networkEvent, LocalPlayerId, data);
    }

    public void SendData<T>(NetworkEvent networkEvent, T target, byte[] data, NetworkViewID viewId)
    {
        Client.Dispatch(networkEvent, LocalPlayerId, data);
    }

    MachineTransformMessage SpawnPoint()
    {
        SpawningPoint point = SpawnPoints.GetSpawningPoint(LocalTeam, false);
        return new MachineTransformMessage(point.transform.position, point.transform.rotation, LocalPlayerId);
    }

    void Answer(NetworkEvent networkEvent, SerializableData data)
    {
        Client.Dispatch(networkEvent, LocalPlayerId, data.Serialize());
    }
}
