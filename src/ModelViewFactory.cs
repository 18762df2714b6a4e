/*
 * Each Create builds a new listener registry over the injected model, subscribes it to the game
 * server connection, and returns it.
 */
using Svelto.IoC;

internal sealed class ModelViewFactory : IViewFactoryProvider
{
    private IHandlerRegistrar _model;

    [Inject]
    internal IHandlerRegistrar Model
    {
        private get
        {
            return _model;
        }
        set
        {
            _model = value;
        }
    }

    public ViewFactory Create()
    {
        ListenerRegistry registry = new ListenerRegistry(Model);
        GameServerConnection.GetInstance().GetConnection().RegisterSubscriber(registry);
        return registry;
    }
}
