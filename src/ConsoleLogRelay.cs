/*
 * Forwards string messages from two injected services to four subscriber lists. Invite-received
 * messages reach the error listeners, invite-list messages the debug listeners, friend-updated
 * messages the info listeners and user-removed messages the warning listeners. Subscriptions to
 * the services are made in OnDependenciesInjected and undone in OnFrameworkDestroyed, and each
 * private on* method simply invokes its matching delegate field.
 */
using System;
using Svelto.Context;
using Svelto.IoC;

internal sealed class ConsoleLogRelay : ComponentBase2, IWaitForFrameworkDestruction
{
    /// <summary>
    /// Each field starts as an empty delegate that no outside caller holds a reference to, so
    /// Remove*Listener can never strip it and the on* methods can invoke the field without a null
    /// check.
    /// </summary>
    Action<string> _onInfo    = delegate(string message) { };
    Action<string> _onWarning = delegate(string message) { };
    Action<string> _onError   = delegate(string message) { };
    Action<string> _onDebug   = delegate(string message) { };

    public void AddInfoListener(Action<string> value)
    {
        this._onInfo += value;
    }

    public void RemoveInfoListener(Action<string> value)
    {
        this._onInfo -= value;
    }

    public void AddWarningListener(Action<string> value)
    {
        this._onWarning += value;
    }

    public void RemoveWarningListener(Action<string> value)
    {
        this._onWarning -= value;
    }

    public void AddErrorListener(Action<string> value)
    {
        this._onError += value;
    }

    public void RemoveErrorListener(Action<string> value)
    {
        this._onError -= value;
    }

    public void AddDebugListener(Action<string> value)
    {
        this._onDebug += value;
    }

    public void RemoveDebugListener(Action<string> value)
    {
        this._onDebug -= value;
    }

    [Inject]
    public PlatoonInvitePresenter GameLogService { private get; set; }
    [Inject]
    public FriendListManager      StatusService { private get; set; }

    /// <summary>
    /// Both services must already be injected here, because the properties are dereferenced without
    /// checks.
    /// </summary>
    public void OnDependenciesInjected()
    {
        GameLogService.AddInviteReceivedHandler(this.onError);
        GameLogService.AddInviteListHandler(this.onDebug);
        StatusService.AddFriendUpdatedListener(this.onInfo);
        StatusService.AddUserRemovedListener(this.onWarning);
    }

    public void OnFrameworkDestroyed()
    {
        // Null checks let teardown run even when a property was never injected.
        if (GameLogService != null)
        {
            GameLogService.RemoveInviteReceivedHandler(this.onError);
            GameLogService.RemoveInviteListHandler(this.onDebug);
        }

        if (StatusService != null)
        {
            StatusService.RemoveFriendUpdatedListener(this.onInfo);
            StatusService.RemoveUserRemovedListener(this.onWarning);
        }
    }

    void onInfo(string message)
    {
        this._onInfo(message);
    }

    void onWarning(string message)
    {
        this._onWarning(message);
    }

    void onDebug(string message)
    {
        this._onDebug(message);
    }

    void onError(string message)
    {
        this._onError(message);
    }
}
