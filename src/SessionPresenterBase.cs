/*
 * Base of the player's social session in one state of the game (the lobby, where the session is
 * the platoon, or a battle, where it is the match): the session's id (sessionId), the other players in
 * it (otherPlayers), whether it is active and whether it has been announced (isAnnounced). FollowPlatoon follows the
 * platoon's changes, Announce announces the session and EndSession ends it.
 */
using System;
using System.Collections.Generic;
using Svelto.Context;
using Svelto.IoC;

internal abstract class SessionPresenterBase : IWaitForFrameworkDestruction
{
    internal enum SessionStates
    {
        Lobby,
        InGame
    }

    protected string sessionId;

    protected List<string> otherPlayers;

    protected bool isAnnounced;

    protected bool isActive;

    private Action<ChatMessage> platoonListener;

    [Inject]
    internal ChatController Chat { private get; set; }

    protected abstract string GetStateName();

    protected virtual void Initialize()
    {
    }

    protected virtual void Activate()
    {
        isActive = true;
    }

    protected virtual void Deactivate()
    {
        isActive = false;
        if (platoonListener != null)
        {
            Chat.RemoveMessageListener(platoonListener);
            platoonListener = null;
        }
        EndSession();
    }

    public void OnFrameworkDestroyed()
    {
        Deactivate();
    }

    protected void FollowPlatoon(Action<ChatMessage> listener)
    {
        platoonListener = listener;
        Chat.AddMessageListener(listener);
    }

    /// <summary>Announces the session; done, if given, runs once it is.</summary>
    protected void Announce(Action done)
    {
        isAnnounced = sessionId != null;
        if (done != null)
        {
            done();
        }
    }

    protected void EndSession()
    {
        isAnnounced = false;
        otherPlayers = null;
    }

    /// <summary>The session becomes the platoon: its id and the other members.</summary>
    protected void UpdateSession(ChatMessage platoon)
    {
        if (!isActive)
        {
            EndSession();
            return;
        }
        sessionId = platoon.GetId();
        otherPlayers = new List<string>();
        foreach (CubeEntry member in platoon.GetMembers())
        {
            otherPlayers.Add(member.Name);
        }
        Announce(null);
    }
}
