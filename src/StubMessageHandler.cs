/*
 * The handler of the lobby rooms' messages that ConnectionInitializer makes: it is attached to
 * each lobby room the client joins and takes the room's messages and its disconnection without
 * acting on them.
 */
using PlayerIOClient;

internal sealed class StubMessageHandler : IMessageHandler
{
    public void HandleMessage(object sender, Message message)
    {
    }

    public void HandleMessage(object sender, string reason)
    {
    }
}
