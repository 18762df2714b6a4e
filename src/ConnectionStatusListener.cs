/*
 * Turns connection callbacks into network events. Each handler logs the current GameTime
 * connection state and connected flag, plus the failure reason where there is one. It then
 * dispatches the matching NetworkEvent through the dispatcher given to the constructor.
 */
using Svelto.DataStructures;

internal sealed class ConnectionStatusListener : IConnectionStatusHandlerClient
{
    /// <summary>
    /// Set only by the constructor, and used by all three callbacks to dispatch.
    /// </summary>
    private ICommandDispatcher _disp;

    public ConnectionStatusListener(ICommandDispatcher dispatcher)
    {
        _disp = dispatcher;
    }

    public void OnConnectionFailed(string reason)
    {
        Utility.Console.Log(StringResolver.ResolveString(85271720) + reason + StringResolver.ResolveString(85318533) + GameTime.connectionState + StringResolver.ResolveString(85318533) + GameTime.connected);
        // Only the failure event is dispatched with a payload, the reason string passed in.
        _disp.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnFailedToConnectToServer , reason );
    }

    public void OnConnectionLost()
    {
        Utility.Console.Log(StringResolver.ResolveString(85272440) + GameTime.connectionState + StringResolver.ResolveString(85318533) + GameTime.connected);
        _disp.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnConnectionLost );
    }

    public void OnDisconnected()
    {
        Utility.Console.Log(StringResolver.ResolveString(85272349) + GameTime.connectionState + StringResolver.ResolveString(85318533) + GameTime.connected );
        _disp.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnDisconnectedFromServer);
    }
}
