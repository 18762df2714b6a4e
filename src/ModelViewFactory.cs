using Svelto.IoC;

internal sealed class ModelViewFactory : IListenerFactory
{
    private ListenerModel _model;

    [Inject]
    internal ListenerModel Model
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

    public IMessageListener Create()
    {
        ListenerRegistry registry = new ListenerRegistry(Model);
        GameServerConnection.GetInstance().GetConnection().AddListener(registry);
        return registry;
    }
}
