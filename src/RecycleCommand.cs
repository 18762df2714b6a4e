/*
 * Takes a player's machine out of play: it no longer counts as in play and its object is hidden
 * until it spawns again.
 */
using Svelto.Command;
using Svelto.IoC;
using UnityEngine;

internal sealed class RecycleCommand : ICommand
{
    readonly int _playerId;

    [Inject]
    internal ITargetRegistry InPlay { private get; set; }

    [Inject]
    internal TargetIndexTable Machines { private get; set; }

    [Inject]
    internal TargetObjectProvider MachineObjects { private get; set; }

    public RecycleCommand(int playerId)
    {
        _playerId = playerId;
    }

    public void Execute()
    {
        InPlay.TakeOutOfPlay(TargetType.Player, _playerId);
        if (Machines.Contains(TargetType.Player, _playerId))
        {
            GameObject machine = MachineObjects.GetTargetObject(TargetType.Player, Machines.GetExtra(TargetType.Player, _playerId));
            if (machine != null)
            {
                machine.SetActive(false);
            }
        }
    }
}
