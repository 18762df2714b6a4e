/*
 * Makes the handler of the messages of the lobby's rooms.
 */
using PlayerIOClient;

internal interface IMapView
{
    IMessageHandler Create();
}
