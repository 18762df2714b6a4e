/// <summary>
/// Once the framework is initialized, runs a chat data request. A result with a platoon makes the
/// chat join that platoon's id, a result without one makes it leave, and a failure shows the
/// standard error window.
/// </summary>
internal sealed class StartupRequestHandler : Svelto.Context.IWaitForFrameworkInitialization
{ 
    private ChatController chat;
    private FriendRequestService requests;

    [Svelto.IoC.Inject] private ChatController Chat { get { return chat; } set { chat = value; } }
    [Svelto.IoC.Inject] private FriendRequestService Requests { get { return requests; } set { requests = value; } }
    public void OnFrameworkInitialized()
    {
        Requests.Create<ChatDataRequest>().SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<ChatMessage>(delegate (ChatMessage a)
        {
            if (a.HasPlatoon())
            {
                Chat.JoinPlatoon(a.GetId());
            }
            else
            {
                Chat.LeavePlatoon();
            }
        },
           delegate (Svelto.ServiceLayer.ServiceBehaviour b)
            {
                ErrorWindow.ShowStandardErrorWindow(b);
            })).Execute();
    }
}
