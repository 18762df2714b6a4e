/*
 * Shows developer messages in a view. The messages come from a message bus subscription and from a
 * service request that runs once dependencies are injected. Empty messages and repeats of the last
 * shown message are dropped, and the subscription is detached when the framework is destroyed.
 */
using Svelto.Context;
using UnityEngine;
using UnityEngine.Networking;
using Svelto.ServiceLayer;
using Svelto.IoC;

internal sealed class DevMessagePresenter : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction
{
    /// <summary>
    /// Static, so duplicate suppression is shared by all instances.
    /// </summary>
    private static string lastMessage = string.Empty;
	private MessageSource messageSource;

    [Svelto.IoC.Inject]
    internal FactoryBase Provider { private get => provider; set => provider = value; }

    [Svelto.IoC.Inject]
    internal IHudPresenter Factory { private get => factory; set => factory = value; }

    public void SetMessageView(DevMessageView view)
    {
        messageView = view;
    }

    private DevMessageView GetMessageView()
    {
        return messageView;
    }

    public void OnDependenciesInjected()
    {
        this.messageSource = Provider.Create();
        ((MessageBus)messageSource).Subscribe<DevMessageKind, string>(ShowMessage);
        ((IServiceRequestFactory)Factory).Create<IPhotonRequest>().SetAnswer(new ServiceAnswer<string>(ShowMessage, ErrorWindow.ShowStandardErrorWindow)).Execute();
    }

    public void OnFrameworkDestroyed()
    {
        if (this.messageSource != null)
        {
            this.messageSource.ClearAndDetach();
            this.messageSource = null;
        }
    }
    private void ShowMessage(string message)
    {
        // Messages are ignored until a view is set. A dropped message is not recorded as the last
        // one, so the same text can still show once a view exists.
        if (this.GetMessageView() != null && message != DevMessagePresenter.lastMessage && message.Length > 0)
        {
            this.GetMessageView().SetMessage(message);
            DevMessagePresenter.lastMessage = message;
        }
    }
    private FactoryBase provider;
	private IHudPresenter factory;
	private DevMessageView messageView;
}
