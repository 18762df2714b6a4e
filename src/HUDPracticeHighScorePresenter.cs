/*
 * Tracks a run of kill-streak increments during practice and keeps the best run as a high score,
 * saved through PlayerPrefsInt between sessions. Framework injection calls OnDependenciesInjected,
 * which subscribes to the kill events and loads the stored score. A HUDPracticeHighScoreUpdater
 * then attaches through RegisterView and is shown with that stored value. The run clears only when
 * the local player slot's streak is reset, and each new best is saved at once and pushed to the
 * view; OnFrameworkDestroyed drops the subscriptions.
 */
using System;
using Svelto.Context;
using Svelto.IoC;
public sealed class HUDPracticeHighScorePresenter : ComponentBase2, IWaitForFrameworkDestruction
{
    private int _currentKillStreak;
    private PlayerPrefsInt _highScore;
    private HUDPracticeHighScoreUpdater _hudPracticeHighScoreUpdater;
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
    /// <summary>
    /// Needs OnDependenciesInjected to have run first, because it reads the loaded high score.
    /// </summary>
    public void RegisterView(HUDPracticeHighScoreUpdater hudPracticeHighScoreUpdater)
    {
        this._hudPracticeHighScoreUpdater = hudPracticeHighScoreUpdater;
        this._hudPracticeHighScoreUpdater.Show();
        this._hudPracticeHighScoreUpdater.UpdateHighScore(this._highScore.GetValue());
    }
    public void UnregisterView()
    {
        // The null check lets UnregisterView run twice, or before any view is attached.
        if (this._hudPracticeHighScoreUpdater != null)
        {
            this._hudPracticeHighScoreUpdater.Hide();
        }
        this._hudPracticeHighScoreUpdater = null;
    }
    public void OnFrameworkDestroyed()
    {
        this.UnRegisterToNotifications();
    }
    public void OnDependenciesInjected()
    {
        this.RegisterToNotifications();
        this._highScore = new PlayerPrefsInt();
        this._highScore.Load();
        this._currentKillStreak = 0;
    }
    private void RegisterToNotifications()
    {
        this.PlayerKillEvents.RegisterOnKillStreakHasIncremented(new Action<int, int>(this.OnKillStreakHasIncremented));
        this.PlayerKillEvents.RegisterOnKillStreakHasBeenReset(new Action<int>(this.OnKillStreakHasBeenReset));
    }
    private void UnRegisterToNotifications()
    {
        // The guard skips unsubscribing when injection never supplied the event source. A new
        // Action over the same method and target is equal to the one registered, so it matches it.
        if (this.PlayerKillEvents != null)
        {
            this.PlayerKillEvents.UnregisterOnKillStreakHasIncremented(new Action<int, int>(this.OnKillStreakHasIncremented));
            this.PlayerKillEvents.UnregisterOnKillStreakHasBeenReset(new Action<int>(this.OnKillStreakHasBeenReset));
        }
    }
    private void OnKillStreakHasIncremented(int playerId, int newKillStreak)
    {
        // Counts only increments reported for ids that IsPlayerSlot rejects. Example: with a
        // stored best of 3, the run climbs 1, 2, 3 with no change; the fourth increment makes 4 >
        // 3, so 4 is saved and shown.
        if (!this.LocalPlayerProvider.IsPlayerSlot(playerId))
        {
            this._currentKillStreak++;
            if (this._currentKillStreak > this._highScore.GetValue())
            {
                this._highScore.SetValue(this._currentKillStreak);
                this._highScore.Save();
                if (this._hudPracticeHighScoreUpdater != null)
                    this._hudPracticeHighScoreUpdater.UpdateHighScore(this._currentKillStreak);
            }
        }
    }
    private void OnKillStreakHasBeenReset(int playerId)
    {
        if (this.LocalPlayerProvider.IsPlayerSlot(playerId))
        {
            this._currentKillStreak = 0;
        }
    }
}
