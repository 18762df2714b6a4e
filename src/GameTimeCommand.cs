/*
 * Broadcasts the current game time, given as the command's data, to event listeners as a
 * CurrentGameTime network event.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class GameTimeCommand : ICommand, IInjectableCommand
{
    float serverTime;
    EventDispatcher eventSink;

    [Inject]
    public EventDispatcher EventSink
    {
        private get
        {
            return eventSink;
        }
        set
        {
            eventSink = value;
        }
    }

    public ICommand Inject(object a)
    {
        // Unboxing needs a boxed float; any other type throws InvalidCastException.
        serverTime = (float)a;
        return this;
    }

    public void Execute()
    {
        EventSink.Broadcast(NetworkEvents.NetworkEvent.CurrentGameTime, new GameTimeData(serverTime));
    }
}
