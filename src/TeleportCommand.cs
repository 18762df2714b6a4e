/*
 * Teleports the local machine away from where it is stuck: it leaves play where it stands and
 * the game server is asked for a respawn point, where the machine is placed again.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class TeleportCommand : ICommand
{
    [Inject]
    internal INetworkEventHandler Network { private get; set; }

    [Inject]
    internal TargetAssignments Players { private get; set; }

    [Inject]
    internal ITargetRegistry InPlay { private get; set; }

    public void Execute()
    {
        InPlay.TakeOutOfPlay(TargetType.Player, Players.GetPlayerSlot());
        Network.Handle(NetworkEvents.NetworkEvent.RequestRespawnPoint, new SerializableData());
    }
}
