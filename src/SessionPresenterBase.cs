/*
 * Base of the player's social session in one state of the game (the lobby, where the session is
 * the platoon, or a battle, where it is the match): the session's id (eqe), the other players in
 * it (eqd), whether it is active and whether it has been announced (eqf). eqv follows the
 * platoon's changes, eqt announces the session and equ ends it.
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

    protected string eqe;

    protected List<string> eqd;

    protected bool eqf;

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
        equ();
    }

    public void OnFrameworkDestroyed()
    {
        Deactivate();
    }

    protected void eqv(Action<ChatMessage> listener)
    {
        platoonListener = listener;
        Chat.AddMessageListener(listener);
    }

    /// <summary>Announces the session; done, if given, runs once it is.</summary>
    protected void eqt(Action done)
    {
        eqf = eqe != null;
        if (done != null)
        {
            done();
        }
    }

    protected void equ()
    {
        eqf = false;
        eqd = null;
    }

    /// <summary>The session becomes the platoon: its id and the other members.</summary>
    protected void UpdateSession(ChatMessage platoon)
    {
        if (!isActive)
        {
            equ();
            return;
        }
        eqe = platoon.GetId();
        eqd = new List<string>();
        foreach (CubeEntry member in platoon.GetMembers())
        {
            eqd.Add(member.Name);
        }
        eqt(null);
    }
}
