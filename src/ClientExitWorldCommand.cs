/*
 * A player left the battle world: the machine no longer counts as in play and is hidden.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class ClientExitWorldCommand : ICommand, IInjectableCommand
{
    EnemySpottedEvent _data;

    [Inject]
    internal ITargetRegistry Players { private get; set; }

    [Inject]
    internal TargetIndexTable Machines { private get; set; }

    [Inject]
    internal TargetObjectProvider MachineObjects { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as EnemySpottedEvent;
        return this;
    }

    public void Execute()
    {
        int playerId = _data.playerIndex;
        Players.TakeOutOfPlay(TargetType.Player, playerId);
        if (Machines.Contains(TargetType.Player, playerId))
        {
            UnityEngine.GameObject machine = MachineObjects.GetTargetObject(TargetType.Player, Machines.GetExtra(TargetType.Player, playerId));
            if (machine != null)
            {
                machine.SetActive(false);
            }
        }
    }
}
