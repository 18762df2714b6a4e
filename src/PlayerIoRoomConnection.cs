/*
 * Keeps one room connection through RoomManager, passing received messages to ChatController and
 * holding outgoing messages until connected. ConnectToRoom starts an attempt; on success handlers
 * are attached, suppression begins and the held messages are sent in order. A disconnect or failed
 * connect schedules a retry one second later on the main thread unless the maintenance dialog
 * reports it is handled. ReleaseRoom always ends suppression, but removes handlers and disconnects
 * only when messageAck was true.
 */
using PlayerIOClient;
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class PlayerIoRoomConnection
{
    ChatController client;
    SessionKind sessionKind;
    string service;
    string assoicatedRoomID;
    ConnectionWrapper roomConnection;
    bool MessageAck;
    /// <summary>
    /// Messages sent before the connection is up; FlushQueue sends them in their original order and
    /// then empties the list.
    /// </summary>
    List<Message> cachedFromQueuing = new List<Message>();

    internal PlayerIoRoomConnection(ChatController client, SessionKind sessionKind, string service, string assoicatedRoomID, bool messageAck)
    {
        this.client = client;
        this.sessionKind = sessionKind;
        this.assoicatedRoomID = assoicatedRoomID;
        this.service = service;
        this.MessageAck = messageAck;
    }

    internal void ConnectToRoom()
    {
        RoomManager.Instance().Connect(assoicatedRoomID, sessionKind, service, new Action<ConnectionWrapper>(ConnectionCompleted), new Action<Exception>(FailedToConnect));
    }

    internal void ReleaseRoom(bool gracefully)
    {
        client.EndSuppression(sessionKind, assoicatedRoomID, gracefully);
        if (!MessageAck)
            return;

        if (roomConnection != null)
            roomConnection.RemoveHandlers(new MessageReceivedEventHandler(OnMessageReceived), new DisconnectEventHandler(OnDisconnected));
        else
            Utility.Console.LogWarning(StringResolver.ResolveString(85318294));

        RoomManager.Instance().Disconnect(assoicatedRoomID);
    }

    void ConnectionCompleted(ConnectionWrapper connection)
    {
        roomConnection = connection;
        roomConnection.AddMessageHandler(new MessageReceivedEventHandler(OnMessageReceived));
        roomConnection.AddDisconnectHandler(new DisconnectEventHandler(OnDisconnected));
        // Handlers are attached before flushing, so any reply to a held message already finds
        // OnMessageReceived.
        client.BeginSuppression(sessionKind, assoicatedRoomID);
        FlushQueue();
    }

    internal string GetRoomType()
    {
        return assoicatedRoomID;
    }

    void OnDisconnected(object sender, string reason)
    {
        Utility.Console.LogError(StringResolver.ResolveString(85316946) + assoicatedRoomID + StringResolver.ResolveString(85316985));
        // With messageAck this also removes the handlers and disconnects in RoomManager before the
        // retry is scheduled.
        ReleaseRoom(true);
        ScheduleReconnect();
    }

    void FailedToConnect(Exception ex)
    {
        Utility.Console.LogError(string.Concat(new object[] { StringResolver.ResolveString(85316946), assoicatedRoomID, StringResolver.ResolveString(85316962), ex }));
        ScheduleReconnect();
    }

    void OnMessageReceived(object sender, Message m)
    {
        client.HandleServerMessage(m);
    }

    internal void SendMessage(Message m)
    {
        // Sends directly only when connected; otherwise the message waits in the list, including
        // after a drop.
        if (roomConnection != null && roomConnection.IsConnected())
            roomConnection.Send(m);
        else
            cachedFromQueuing.Add(m);
    }

    void FlushQueue()
    {
        for (int i = 0; i < cachedFromQueuing.Count; i++)
            roomConnection.Send(cachedFromQueuing[i]);
        cachedFromQueuing.Clear();
    }

    void ScheduleReconnect()
    {
        // No retry is scheduled while the maintenance dialog reports it is handled.
        if (MaintenanceDialogController.GetInstance().IsHandled())
            return;

        // Deferred to the main thread, where Time.time is read as the start of the one-second
        // wait.
        MainThreadCaller.Instance.PushAction(() =>
        {
            Utility.Console.LogError(StringResolver.ResolveString(85316875) + assoicatedRoomID + StringResolver.ResolveString(85316924));
            TaskRunner.Instance.Run(WaitAndReconnect(1f, UnityEngine.Time.time), true);
        });
    }

    /// <summary>
    /// Polls each frame until delaySeconds of game time have passed; started at 10.0 with a delay
    /// of 1, it reconnects on the first frame at or after 11.0.
    /// </summary>
    IEnumerator WaitAndReconnect(float delaySeconds, float startTime)
    {
        while (UnityEngine.Time.time - startTime < delaySeconds)
            yield return null;

        ConnectToRoom();
    }
}
