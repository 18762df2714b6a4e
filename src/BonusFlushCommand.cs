/*
 * Command that marks the bonus controller as having a result, raises a bonus flush request with
 * empty data, then starts the post-bonus robot destruction task, passing whether a flush should be
 * shown (false with the parameterless constructor).
 */
using Svelto.Command;
using Svelto.IoC;

sealed class BonusFlushCommand : ICommand
{
    bool showFlushPending;

    public BonusFlushCommand()
    {
        showFlushPending = false;
    }

    public BonusFlushCommand(bool showFlush)
    {
        showFlushPending = showFlush;
    }

    [Inject]
    internal AppFlags TaskFactory { private get; set; }

    [Inject]
    internal INetworkEventHandler EventBus { private get; set; }

    [Inject]
    internal GameStateHolder BonusController { private get; set; }

    public void Execute()
    {
        BonusController.SetHasResult(true);
        EventBus.Handle(NetworkEvents.NetworkEvent.BonusFlushRequest, new SerializableData());
        TaskRunner.Instance.Run(TaskFactory.RobotPostBonusDestruction(showFlushPending), false);
    }
}
