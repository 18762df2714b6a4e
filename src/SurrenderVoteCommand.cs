/*
 * Command that sends a surrender vote, true or false, as a SurrenderVoteEvent through the injected
 * network handler under SurrenderVoteCast.
 */
using NetworkEvents;
using Svelto.Command;
using Svelto.IoC;

internal sealed class SurrenderVoteCommand : ICommand
{
    private bool m_sentiment;

    [Inject]
    internal INetworkEventHandler EventSender { private get; set; }

    public SurrenderVoteCommand(bool sentiment)
    {
        m_sentiment = sentiment;
    }

    public void Execute()
    {
        SurrenderVoteEvent sve = new SurrenderVoteEvent(m_sentiment);
        EventSender.Handle(NetworkEvent.SurrenderVoteCast, sve);
    }
}
