/*
 * Routes battle events to a stats view. After injection it subscribes handlers that turn team-base
 * and fusion-tower changes into slider, hexagon and tower-count updates, and it shows the view
 * when the overlay event fires. SetStatsView must run before any of these events arrive, because
 * every handler writes to statsView. BindEvents unsubscribes the team, percent and overlay
 * handlers.
 */
using Svelto.IoC;
using UnityEngine;

class NormalModeBattleStatsPresenter : ComponentBase2
{
	/// <summary>
	/// The injected properties must be set before this runs, since each subscription reads one of
	/// them.
	/// </summary>
	public void OnDependenciesInjected()
	{
		BattleEvents.AddTeamChangedListener(UpdateTargetHitpointsView);
		BattleEvents.AddPercentChangedListener(ChangeScoreValue);
		TowerEvents.AddBlockPlacedListener((TargetInfo target) =>
		{
			if (target.Type == TargetType.FusionTower)
			{
				statsView.ShowFusionTowersPanel();
			}
		});
		OverlayEvents.AddListener(OnFrameworkInitialized);
	}
	
	internal void SetStatsView(Simulation.NormalModeBattleStatsView view)
	{
		statsView = view;
	}

	internal void BindEvents()
	{
		BattleEvents.RemoveTeamChangedListener(UpdateTargetHitpointsView);
		BattleEvents.RemovePercentChangedListener(ChangeScoreValue);
		OverlayEvents.RemoveListener(OnFrameworkInitialized);
	}

	internal void SetProgressLabels(float r, float d)
	{
		string rn;
		string dn;
		
		// The int cast truncates toward zero, so r = 0.756 gives "75".
		rn = ((int)(r * 100)).ToString();
		dn = ((int)(d * 100)).ToString();
		
		statsView.SetProtonivityLabels(rn, dn);
	}
	
	internal void SetCountLabels(int p, int e)
	{
		statsView.SetReduceTimeLabels(p.ToString(), e.ToString());
	}

	[Inject]
	internal TargetProgressTracker BattleEvents { private get; set; }
	[Inject]
	internal ButtonService2 OverlayEvents { private get; set; }
	[Inject]
	internal EventBus TowerEvents { private get; set; }

	/// <summary>
	/// Events for target types other than TeamBase and FusionTower are ignored.
	/// </summary>
	private void ChangeScoreValue(TargetType type, int id, int score, float percent)
	{
		if (type == TargetType.TeamBase)
		{
			statsView.UpdateTeamBaseSlider(id, percent);
		}
        else if (type == TargetType.FusionTower)
        {
            statsView.UpdateFusionTowerSlider(id, percent);
        }
	}

	Simulation.NormalModeBattleStatsView statsView;

	private void UpdateTargetHitpointsView(TargetInfo target, int value)
	{
		if (target.Type == TargetType.TeamBase)
		{
			// IsEnabled picks the side: true maps to Friend, false to Enemy.
			Faction controlledVariable = ((target.IsEnabled) ? Faction.Friend : Faction.Enemy);
			statsView.SetSliderBar(controlledVariable, target.PrimaryId);
		}
        else if (target.Type == TargetType.FusionTower)
        {
            Faction variable = Faction.Neutral;
            // A SecondaryId of -1 leaves the tower Neutral whatever IsEnabled says.
            if(target.SecondaryId != -1)
            {
                variable = target.IsEnabled ? Faction.Friend : Faction.Enemy;
            }
            UpdateTowerCount(target.PrimaryId, variable);
            statsView.SetFusionTowerHexagon(variable, target.PrimaryId);
        }
	}

    /// <summary>
    /// Holds one slot per fusion tower, indexed by PrimaryId, so ids outside 0 to 2 throw.
    /// </summary>
    Faction[] towersControlledVariable = { Faction.Neutral, Faction.Neutral, Faction.Neutral };
    void UpdateTowerCount(int id, Faction variable)
    {
        towersControlledVariable[id] = variable;

        int blue = 0;
        int red = 0;
        // Recounts every slot on each call, so Friend, Enemy, Neutral gives blue 1, red 1.
        for(int i = 0; i < towersControlledVariable.Length; i++)
        {
            if(towersControlledVariable[i] == Faction.Friend)
            {
                blue++;
            }
            else if (towersControlledVariable[i] == Faction.Enemy)
            {
                red++;
            }
        }
        statsView.UpdateUpgradeColours(blue, red);
    }

	private void OnFrameworkInitialized()
	{
		statsView.gameObject.SetActive(true);
	}
}
