/*
 * Command that, once Inject has stored an EnemySpottedEvent, asks the injected presenter to play
 * an effect for that event's player index; Inject must run before Execute.
 */
using Svelto.Command;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class ApplyDataCommand : ICommand, IInjectableCommand
{
    [Inject]
    public AlignmentRectifierPresenter SaveDispatcher { private get; set; }

    public ICommand Inject(object data)
    {
        m_MrpAcceptFriendRequest = data as EnemySpottedEvent;
        return this;
    }

    public void Execute()
    {
        SaveDispatcher.PlayEffect(m_MrpAcceptFriendRequest.PlayerIndex);
    }

    EnemySpottedEvent m_MrpAcceptFriendRequest;
}
