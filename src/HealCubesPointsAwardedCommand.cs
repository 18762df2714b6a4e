/*
 * The game server awarded the local player points for healing cubes: the player's heal statistic
 * shows them.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class HealCubesPointsAwardedCommand : ICommand, IInjectableCommand
{
    UintPacket _data;

    [Inject]
    internal TargetAssignments Players { private get; set; }

    [Inject]
    internal BattleStatsPresenter Stats { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as UintPacket;
        return this;
    }

    public void Execute()
    {
        Stats.SetStatValue(Players.GetPlayerSlot(), InGameStatId.HealCubes, _data.GetValue());
    }
}
