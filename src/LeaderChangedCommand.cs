/*
 * Run by the Pit HUD when the leader changes: hands the new leader's player id to the
 * PitLeaderService.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class LeaderChangedCommand : ICommand, IInjectableCommand
{
    int _leaderId;

    [Inject]
    internal PitLeaderService LeaderService { private get; set; }

    public ICommand Inject(object data)
    {
        _leaderId = (int)data;
        return this;
    }

    public void Execute()
    {
        LeaderService.SetLeader(_leaderId);
    }
}
