/*
 * A player started a surrender vote: opens the vote for the number of players the game server
 * gives, with the votes cast so far.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class SurrenderVoteStartedCommand : ICommand, IInjectableCommand
{
    BoolListData _data;

    [Inject]
    internal RoundTimer Vote { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as BoolListData;
        return this;
    }

    public void Execute()
    {
        Vote.DispatchTick(_data.GetVersion());
        if (_data.GetFlags().Count > 0)
        {
            Vote.ProcessResults(_data.GetFlags());
        }
    }
}
