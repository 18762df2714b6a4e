using UnityEngine;
using Svelto.Command;

internal sealed class FireWeaponEffectCommand : ICommand, IInjectableCommand
{
    private TransformSnapshot _snapshot;
    private INetworkEventHandler _networkService;
    private CameraProbe _localPlayerService;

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

    [Svelto.IoC.Inject]
    public CameraProbe LocalPlayerService
    {
        private get {
            return _localPlayerService;
        }
        set {
            _localPlayerService = value;
        }
    }

    public Svelto.Command.ICommand Inject(object data)
    {
        _snapshot = data as TransformSnapshot;
        return this;
    }

    public void Execute()
    {
        NetworkService.Handle(NetworkEvents.NetworkEvent.FireWeaponEffect, (SerializableData)_snapshot);
    }
}
