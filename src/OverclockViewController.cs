/*
 * The overclock level views of the HUD in battles where the local player overclocks: every view
 * shown is active and follows the local player's clock cycle awards (how many were added and how
 * far the bar fills toward the next level) and level-ups.
 */
using System.Collections.Generic;
using Simulation;
using Svelto.IoC;

internal sealed class OverclockViewController : OverclockViewBase, ComponentBase2
{
    readonly List<OverclockLevelView> _views = new List<OverclockLevelView>();

    [Inject]
    internal OverclockService Overclock { private get; set; }

    [Inject]
    internal TargetAssignments Players { private get; set; }

    public void OnDependenciesInjected()
    {
        Overclock.AddAwardListener(OnAwarded);
        Overclock.AddLevelUpListener(OnLevelUp);
    }

    public void AddLevelView(OverclockLevelView levelView)
    {
        _views.Add(levelView);
        levelView.SwitchToActiveMode();
    }

    public void RemoveLevelView(OverclockLevelView levelView)
    {
        _views.Remove(levelView);
    }

    void OnAwarded(int playerId, float added, float progress, bool confirmed)
    {
        if (!Players.IsPlayerSlot(playerId) || added <= 0f)
        {
            return;
        }
        foreach (OverclockLevelView view in _views)
        {
            view.UpdateClockCycles((int)added, progress);
        }
    }

    void OnLevelUp(int playerId, uint level)
    {
        if (!Players.IsPlayerSlot(playerId))
        {
            return;
        }
        foreach (OverclockLevelView view in _views)
        {
            view.LevelUp(level);
        }
    }
}
