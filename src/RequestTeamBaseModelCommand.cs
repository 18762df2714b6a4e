/*
 * Asks the game server for the model of the team bases once the game guid is validated.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class RequestTeamBaseModelCommand : ICommand
{
    [Inject]
    internal INetworkEventHandler Network { private get; set; }

    public void Execute()
    {
        Network.Handle(NetworkEvents.NetworkEvent.RequestTeamBaseModel, new SerializableData());
    }
}
