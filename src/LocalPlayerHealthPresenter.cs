using UnityEngine;

/// <summary>
/// This Engines sets the local player's health in the health bar view.
/// </summary>
internal sealed class LocalPlayerHealthPresenter : ComponentBase2, Svelto.Context.IWaitForFrameworkDestruction
{
    private Simulation.LocalPlayerHealthBarView _view;
    private int _maxHealth = 0;
    private int _currentHealth = 0;
    private TargetAssignments _playerFilter;
    private TargetProgressTracker _healthEvents;

    [Svelto.IoC.Inject]
    internal TargetAssignments PlayerFilter
    {
        private get {
            return _playerFilter;
        }
        set {
            _playerFilter = value;
        }
    }

    [Svelto.IoC.Inject]
    internal TargetProgressTracker HealthEvents
    {
        private get {
            return _healthEvents;
        }
        set {
            _healthEvents = value;
        }
    }

    public void OnDependenciesInjected()
    {
        HealthEvents.AddMaxChangedListener(new System.Action<int, int>(OnMaxHealthSet));
        HealthEvents.AddPointsChangedListener(new System.Action<int, int, int, TargetType>(OnHealthChanged));
    }

    public void OnFrameworkDestroyed()
    {
        HealthEvents.RemoveMaxChangedListener(new System.Action<int, int>(OnMaxHealthSet));
        HealthEvents.RemovePointsChangedListener(new System.Action<int, int, int, TargetType>(OnHealthChanged));
    }

    public void BindView(Simulation.LocalPlayerHealthBarView view)
    {
        _view = view;
    }

    public void UnbindView(Simulation.LocalPlayerHealthBarView view)
    {
        _view = null;
    }

    private void OnHealthChanged(int sourceId, int playerId, int amount, TargetType targetType)
    {
        if (PlayerFilter.IsPlayerSlot(playerId))
        {
            _currentHealth += amount;
            _view.UpdateHealth((float)_currentHealth / (float)_maxHealth);
        }
    }

    private void OnMaxHealthSet(int playerId, int maxHealth)
    {
        if (PlayerFilter.IsPlayerSlot(playerId))
        {
            _maxHealth = maxHealth;
            _currentHealth = maxHealth;
            _view.InitializeHealth();
        }
    }
}
