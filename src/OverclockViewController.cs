/*
 * The overclock level views of the HUD in battles where the local player overclocks: every view
 * shown is active and follows the clock cycles the player is awarded.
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

    void OnAwarded(int playerId, float cycles, bool confirmed)
    {
        if (!Players.IsPlayerSlot(playerId))
        {
            return;
        }
        foreach (OverclockLevelView view in _views)
        {
            view.UpdateClockCycles((int)cycles, 0f);
        }
    }
}
