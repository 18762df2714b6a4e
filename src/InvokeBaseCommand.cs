/*
 * Another player's machine joined the battle: the game server passes on what its owner
 * registered, and the machine is set up and placed as a remote machine.
 */
using System.Collections.Generic;
using Svelto.Command;

internal sealed class InvokeBaseCommand : RemoteMachineSpawner, ICommand, IInjectableCommand
{
    CommandParameters _parameters;

    public ICommand Inject(object dependency)
    {
        _parameters = dependency as CommandParameters;
        return this;
    }

    public void Execute()
    {
        SpawnRemoteMachine(
            _parameters.machineId,
            _parameters.teamId,
            new Dictionary<uint, int>(),
            _parameters.position,
            _parameters.rotation,
            _parameters.playerName,
            _parameters.health);
    }
}
