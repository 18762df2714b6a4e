/*
 * The social server's events as one client part sees them: Subscribe builds the handler behind a
 * listener contract and registers it, the connection listeners run each time the connection is
 * (re)established, and Disconnect drops every handler. IMapModel makes one for each part that
 * listens.
 */
using System;

internal interface MessageHub : MessageBus
{
    TListener Subscribe<TListener, T1, T2>(Action<T1, T2> callback) where TListener : ICallbackRegistrar<T1, T2>;
    bool IsConnected();
    void AddConnectionListener(Action listener);
    void Disconnect();
}

internal interface IMapModel
{
    MessageHub CreateMessageHub();
}
