using Svelto.Context;
using UnityEngine;
using UnityEngine.Networking;
using Svelto.ServiceLayer;
using Svelto.IoC;

internal sealed class DevMessagePresenter : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction
{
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
        this.messageSource = Provider.__n251e4a35ebac2b977a8bd8e1();
        ((MessageBus)messageSource).__n64775e7e6a3b9d99acaa803b<DevMessageKind, string>(ShowMessage);
        ((IServiceRequestFactory)Factory).Create<IPhotonRequest>().SetAnswer(new ServiceAnswer<string>(ShowMessage, ErrorWindow.ShowStandardErrorWindow)).Execute();
    }

    public void OnFrameworkDestroyed()
    {
        if (this.messageSource != null)
        {
            this.messageSource.__n259230a4a5de2a9583992e30();
            this.messageSource = null;
        }
    }
    private void ShowMessage(string message)
    {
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
