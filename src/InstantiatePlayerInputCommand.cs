/*
 * Command that gives the sender's network view a newly allocated view id, announces that id as the
 * InstantiatePlayerInput event and then marks the view as initialized; the dispatcher must be
 * injected before Execute.
 */
using Svelto.Command;

sealed class InstantiatePlayerInputCommand : ICommand
{
    DataSenderClientUnity _dataSender;
    INetworkEventHandler router;

    public InstantiatePlayerInputCommand(DataSenderClientUnity dataSender)
    {
        _dataSender = dataSender;
    }

    [Svelto.IoC.Inject]
    public INetworkEventHandler EventDispatcher
    {
        set { router = value; }
        private get { return router; }
    }

    public void Execute()
    {
        _dataSender.myNetView.viewID = UnityEngine.Network.AllocateViewID();

        ViewIdMessage message = new ViewIdMessage(_dataSender.myNetView.viewID);
        EventDispatcher.Handle(NetworkEvents.NetworkEvent.InstantiatePlayerInput, (NetworkViewMessage)message);

        // Set only after the event has been handed to the dispatcher.
        _dataSender.networkViewInitialised = true;
    }
}
