/*
 * A handler of the messages of the lobby's rooms, as IMapView makes it.
 */
internal interface IMessageHandler
{
}
