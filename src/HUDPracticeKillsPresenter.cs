/*
 * Counts kills for the practice HUD and pushes each change to the registered
 * HUDPracticeKillsUpdater. OnDependenciesInjected subscribes to the kill-streak events from the
 * injected ButtonService and zeroes the count, and OnFrameworkDestroyed unsubscribes. The count
 * outlives the view, and RegisterView shows a new view with the current value.
 */
using System;
using Svelto.Context;
using Svelto.IoC;
public sealed class HUDPracticeKillsPresenter : ComponentBase2, IWaitForFrameworkDestruction
{
    private int _killCount;
    private HUDPracticeKillsUpdater _hudPracticeKillsUpdater;
    private ButtonService _notifyOnKillStreakChanges;
    private TargetAssignments _playerId;
    [Inject]
    internal ButtonService PlayerKillEvents
    {
        private get
        {
            return this._notifyOnKillStreakChanges;
        }
        set
        {
            this._notifyOnKillStreakChanges = value;
        }
    }
[Inject]
    internal TargetAssignments LocalPlayerProvider
    {
        private get
        {
            return this._playerId;
        }
        set
        {
            this._playerId = value;
        }
    }
    public void RegisterView(HUDPracticeKillsUpdater hudPracticeKillsUpdater)
    {
        this._hudPracticeKillsUpdater = hudPracticeKillsUpdater;
        this._hudPracticeKillsUpdater.Show();
        this._hudPracticeKillsUpdater.UpdateKillsValue(this._killCount);
    }
    public void UnregisterView()
    {
        // Only forgets the view and does not hide it; the view calls this from its own OnDestroy.
        this._hudPracticeKillsUpdater = null;
    }
    public void OnDependenciesInjected()
    {
        this.RegisterToNotifications();
        this._killCount = 0;
    }
    public void OnFrameworkDestroyed()
    {
        this.UnRegisterToNotifications();
    }
    private void RegisterToNotifications()
    {
        this.PlayerKillEvents.RegisterOnKillStreakHasBeenReset(new Action<int>(this.OnKillStreakHasBeenReset));
        this.PlayerKillEvents.RegisterOnKillStreakHasIncremented(new Action<int, int>(this.OnKillStreakHasIncremented));
    }
    private void UnRegisterToNotifications()
    {
        // Skips unsubscribing if the event source was never injected.
        if (this.PlayerKillEvents != null)
        {
            this.PlayerKillEvents.UnregisterOnKillStreakHasBeenReset(new Action<int>(this.OnKillStreakHasBeenReset));
            this.PlayerKillEvents.UnregisterOnKillStreakHasIncremented(new Action<int, int>(this.OnKillStreakHasIncremented));
        }
    }
    private void OnKillStreakHasBeenReset(int playerId)
    {
        // Only a reset of the local player slot's streak clears the count.
        if (this.LocalPlayerProvider.IsPlayerSlot(playerId))
        {
            this._killCount = 0;
            if (this._hudPracticeKillsUpdater != null)
            {
                this._hudPracticeKillsUpdater.UpdateKillsValue(this._killCount);
            }
        }
    }
    private void OnKillStreakHasIncremented(int playerId, int newKillStreak)
    {
        // An increment for an id that IsPlayerSlot rejects adds one, while one for the local
        // player slot clears the count. Example: increments for other ids give 1 and then 2, one
        // for the local slot gives 0, and another for a different id gives 1.
        if (!this.LocalPlayerProvider.IsPlayerSlot(playerId))
        {
            this._killCount++;
            if (this._hudPracticeKillsUpdater != null)
            {
                this._hudPracticeKillsUpdater.UpdateKillsValue(this._killCount);
            }
        }
        else
        {
            this._killCount = 0;
            if (this._hudPracticeKillsUpdater != null)
            {
                this._hudPracticeKillsUpdater.UpdateKillsValue(this._killCount);
            }
        }
    }
}
