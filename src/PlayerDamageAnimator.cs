/*
 * Drives a PlayerDamageAnimationView from health events raised by the injected
 * TargetProgressTracker. It forwards only the events whose slot TargetAssignments.IsPlayerSlot
 * accepts. OnDependenciesInjected subscribes and Unsubscribe removes the same listeners. SetView
 * must run before any event arrives.
 */
using Simulation;

sealed class PlayerDamageAnimator : ComponentBase2
{
    PlayerDamageAnimationView view;

    [Svelto.IoC.Inject]
    internal TargetAssignments TargetRules { private get; set; }
    [Svelto.IoC.Inject]
    internal TargetProgressTracker HealthSource { private get; set; }

    public void SetView(PlayerDamageAnimationView view)
    {
        this.view = view;
    }

    public void OnDependenciesInjected()
    {
        HealthSource.AddMaxChangedListener(InitHealth);
        HealthSource.AddPointsChangedListener(UpdateBar);
    }

    void UpdateBar(
        int ownAI,
        int playerIndex,
        int newHealth,
        TargetType type)
    {
        if (TargetRules.IsPlayerSlot(playerIndex))
            view.UpdateBar(newHealth);
    }

    void InitHealth(int playerIndex, int maxHealth)
    {
        // Max health is passed as both the current and the maximum value, so the bar starts full.
        if (TargetRules.IsPlayerSlot(playerIndex))
            view.InitHealth(maxHealth, maxHealth);
    }

    public void Unsubscribe()
    {
        HealthSource.RemoveMaxChangedListener(InitHealth);
        HealthSource.RemovePointsChangedListener(UpdateBar);
    }
}
