/*
 * Closes the connection of every id in the injected IdRegistry by fetching its NetworkPlayer, and
 * passes true so Unity networking notifies each client of the disconnect.
 */
using System.Collections.ObjectModel;
using UnityEngine;
using Svelto.Command;
using Svelto.IoC;

public sealed class DisconnectAllClientsServerCommand : ICommand
{
    [Inject] internal IdRegistry Connections { private get; set; }

    public void Execute()
    {
        ReadOnlyCollection<int> ids = this.Connections.GetAllIds();
        foreach (int id in ids)
        {
            NetworkPlayer player = this.Connections.GetObject<NetworkPlayer>(id);
            Network.CloseConnection(player, true);
        }
    }
}
