using UnityEngine;

internal sealed class RequestFusionTowerModelCommand : Svelto.Command.ICommand
{
    private INetworkEventHandler _networkService;

    [Svelto.IoC.Inject]
    public INetworkEventHandler NetworkService
    {
        private get {
            return _networkService;
        }
        set {
            _networkService = value;
        }
    }

    public void Execute()
    {
        NetworkService.Handle(NetworkEvents.NetworkEvent.RequestFusionTowerModel, new SerializableData());
    }
}
