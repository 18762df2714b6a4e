/*
 * Makes the MessageHub through which a client part receives the social server's events: an
 * EventListenerBridge on the social connection whose handlers TypeRegistry builds.
 */
using Svelto.IoC;

internal sealed class ServiceFactoryProvider : IMapModel
{
    [Inject]
    internal IMapNavigator HandlerFactory { private get; set; }

    public MessageHub CreateMessageHub()
    {
        return new EventListenerBridge(HandlerFactory);
    }
}
