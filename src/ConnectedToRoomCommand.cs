/*
 * The game server took this client into the match's room and named the local player's id: keeps
 * it as the local player's slot and asks the server to validate the game guid the lobby gave.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class ConnectedToRoomCommand : ICommand, IInjectableCommand
{
    EnemySpottedEvent _data;

    [Inject]
    internal TargetAssignments Players { private get; set; }

    [Inject]
    internal INetworkEventHandler Network { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as EnemySpottedEvent;
        return this;
    }

    public void Execute()
    {
        Players.SetPlayerSlot(_data.playerIndex);
        Network.Handle(NetworkEvents.NetworkEvent.ValidateGameGuid, new NamedFlagData(GameTime.GameGuid));
    }
}
