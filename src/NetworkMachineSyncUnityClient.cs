/*
 * The battle scene's end of the game server's messages. Network events the client sends go to
 * the server as remote procedure calls over this object's network view; the events the server
 * sends arrive here and are handed to the client's network event handler, which runs the
 * commands bound to them. The snapshots of the other players' machines that the server passes on
 * go into those machines' state histories, which their client predictors move them by.
 */
using System;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;

public sealed class NetworkMachineSyncUnityClient : MonoBehaviour
{
    NetworkView _view;

    [Inject]
    internal INetworkEventHandler NetworkEventHandler { private get; set; }

    [Inject]
    internal TargetIndexTable Machines { private get; set; }

    [Inject]
    internal ReplayBuffers MachineStates { private get; set; }

    void Awake()
    {
        _view = gameObject.AddComponent<NetworkView>();
    }

    internal void SendToServer(NetworkEvent networkEvent, byte[] data)
    {
        _view.RPC("ReceiveRemoteEvent", RPCMode.Server, (int)networkEvent, Convert.ToBase64String(data));
    }

    internal void SendToServer(NetworkEvent networkEvent, byte[] data, NetworkViewID viewId)
    {
        _view.RPC("ReceiveRemoteViewEvent", RPCMode.Server, (int)networkEvent, Convert.ToBase64String(data), viewId);
    }

    [RPC]
    void ReceiveRemoteEvent(int networkEvent, string data)
    {
        NetworkEventHandler.Dispatch((NetworkEvent)networkEvent, 0, Convert.FromBase64String(data));
    }

    [RPC]
    void ReceiveRemoteSnapshot(int playerId, string data)
    {
        MachineStates.GetCubeList(Machines.GetExtra(TargetType.Player, playerId)).Add(CubeList.Read(Convert.FromBase64String(data)));
    }
}
