/*
 * Fans out player-joined and player-left events from the event bus to every registered lobby list
 * view, and tracks whether the lobby list has been closed. Subscriptions are made once
 * dependencies are injected and removed when the framework is destroyed.
 */
using System;
using System.Collections.Generic;

internal sealed class LobbyPlayerListPresenter : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction {
    private EventBus eventDispatcher;
    private List<LobbyPlayerListView> views = new List<LobbyPlayerListView>();
    private bool closed;
    /// <summary>
    /// Invoked by Close2 and then reset to an empty delegate, so an assigned callback fires at most
    /// once.
    /// </summary>
    public Action CloseCallback = () => { };

    public LobbyPlayerListPresenter() {
        // Outside multiplayer the presenter starts out closed.
        this.SetClosed(!AppFlags.IsMultiplayer());
    }

    [Svelto.IoC.Inject]
    public EventBus EventDispatcher {
        private get { return this.eventDispatcher; }
        set { this.eventDispatcher = value; }
    }

    private void SetClosed(bool value) {
        this.closed = value;
    }

    public bool IsClosed() {
        return this.closed;
    }

    public void OnDependenciesInjected() {
        this.EventDispatcher.AddStatusListener(this.OnPlayerJoined);
        this.EventDispatcher.AddRecordListener(this.OnPlayerLeft);
    }

    public void AddView(LobbyPlayerListView view) {
        this.views.Add(view);
        // Views are only shown in multiplayer; otherwise they are registered but inactive.
        view.gameObject.SetActive(AppFlags.IsMultiplayer());
    }

    public void RemoveView(LobbyPlayerListView view) {
        this.views.Remove(view);
    }

    public void OnPlayerJoined(CubeViewInfo info) {
        for (int i = 0; i < this.views.Count; i++) {
            this.views[i].PlayerJoined(info.PlayerName, info.PlayerId, info.IsMyTeam);
        }
    }

    public void OnPlayerLeft(PairChangedEvent change) {
        for (int i = 0; i < this.views.Count; i++) {
            this.views[i].PlayerLeft(change.Name, change.PlayerId);
        }
    }

    public void Close2() {
        // Views are closed before the flag and callback change, so the callback sees every view
        // already closed.
        for (int i = 0; i < this.views.Count; i++) {
            this.views[i].Close();
        }
        this.SetClosed(true);
        this.CloseCallback();
        this.CloseCallback = () => { };
        Utility.Console.Log(StringResolver.ResolveString(85285597));
    }

    public void OnFrameworkDestroyed() {
        this.EventDispatcher.RemoveStatusListener(this.OnPlayerJoined);
        this.EventDispatcher.RemoveRecordListener(this.OnPlayerLeft);
    }
}
