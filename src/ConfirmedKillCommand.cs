/*
 * The game server confirmed a kill: the killer's kill count goes up by one and the killer asks for
 * its heal (the Pit heals a killer in full).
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

    [Inject]
    internal ButtonService Events { private get; set; }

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
        Events.RaiseHealRequested(killer, killer);
    }

    readonly System.Collections.Generic.Dictionary<int, uint> _kills = new System.Collections.Generic.Dictionary<int, uint>();
}
