/*
 * Builds an event listener registry over the injected settings store. It subscribes the registry
 * to the game server connection before returning it, so the caller gets it already subscribed.
 */
using Svelto.IoC;

internal sealed class LevelModelFactory : FactoryBase
{
    ISettingsStore levelContext;

    [Inject]
    internal ISettingsStore LevelContext
    {
        private get
        {
            return levelContext;
        }
        set
        {
            levelContext = value;
        }
    }

    public MessageSource Create()
    {
        EventListenerRegistry result = new EventListenerRegistry(LevelContext);
        GameServerConnection.GetInstance().GetConnection().RegisterSubscriber(result);
        return result;
    }
}
