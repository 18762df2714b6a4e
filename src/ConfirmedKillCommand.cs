/*
 * The game server confirmed a kill: the killer's kill count goes up by one.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class ConfirmedKillCommand : ICommand, IInjectableCommand
{
    IntPairData _data;

    [Inject]
    internal BattleStatsPresenter Stats { private get; set; }

    [Inject]
    internal TargetAssignments Players { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as IntPairData;
        return this;
    }

    public void Execute()
    {
        int killer = _data.GetValueA();
        uint kills;
        _kills.TryGetValue(killer, out kills);
        _kills[killer] = ++kills;
        Stats.SetStatValue(killer, InGameStatId.Kill, kills);
    }

    readonly System.Collections.Generic.Dictionary<int, uint> _kills = new System.Collections.Generic.Dictionary<int, uint>();
}
