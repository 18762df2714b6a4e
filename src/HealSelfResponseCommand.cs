/*
 * The game server accepted the local machine's self heal: the healed cubes get their health back,
 * and the machine's health (HUD bar, the heal still to spread) learns of it.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class HealSelfResponseCommand : ICommand, IInjectableCommand
{
    FireWeaponAtTowerMessage _data;

    [Inject]
    internal ItemCalculator Heals { private get; set; }

    [Inject]
    internal MachineCubeSystem Cubes { private get; set; }

    [Inject]
    internal TargetAssignments Players { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as FireWeaponAtTowerMessage;
        return this;
    }

    public void Execute()
    {
        int playerId = Players.GetPlayerSlot();
        Cubes.UpdateTargetGroups(Heals.ApplyHealHits(playerId, _data.hits), playerId, TargetType.Player);
    }
}
