/*
 * Handles Photon event code 6 by notifying listeners with an empty string, without reading
 * anything from the event data.
 */
using ExitGames.Client.Photon;

internal sealed class PhotonEventHandler : EventHandlerBase<string>, ICallbackListener<string>, IDataContainer<string>, IEntityView, IMessageSink
{
    public override int GetEventCode()
    {
        return 6;
    }

    protected override void HandleEvent(EventData data)
    {
        string index = string.Empty;
        this.Notify(index);
    }
}
