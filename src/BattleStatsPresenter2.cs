using Svelto.IoC;
using UnityEngine;

class BattleStatsPresenter2 : ComponentBase2
{
	public void OnDependenciesInjected()
	{
		BattleEvents.AddTeamChangedListener(UpdateTargetHitpointsView);
		BattleEvents.AddPercentChangedListener(ChangeScoreValue);
		TowerEvents.AddBlockPlacedListener((TargetInfo target) =>
		{
			if (target.targetType == TargetType.FusionTower)
			{
				statsView.RefreshTowers();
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
		
		rn = ((int)(r * 100)).ToString();
		dn = ((int)(d * 100)).ToString();
		
		statsView.UpdateRankBar(rn, dn);
	}
	
	internal void SetCountLabels(int p, int e)
	{
		statsView.UpdateExperienceBar(p.ToString(), e.ToString());
	}

	[Inject]
	internal TargetProgressTracker BattleEvents { private get; set; }
	[Inject]
	internal ButtonService2 OverlayEvents { private get; set; }
	[Inject]
	internal EventBus TowerEvents { private get; set; }

	private void ChangeScoreValue(TargetType type, int id, int score, float percent)
	{
		if (type == TargetType.TeamBase)
		{
			statsView.ChangeTeamScore(id, percent);
		}
        else if (type == TargetType.FusionTower)
        {
            statsView.ChangeTowerScore(id, percent);
        }
	}

	Simulation.NormalModeBattleStatsView statsView;

	private void UpdateTargetHitpointsView(TargetInfo target, int value)
	{
		if (target.targetType == TargetType.TeamBase)
		{
			ControlledVariable controlledVariable = ((target.isPlayerTeam) ? ControlledVariable.ByTeam1 : ControlledVariable.ByTeam2);
			statsView.OwnerTeamBaseChanged(controlledVariable, target.id);
		}
        else if (target.targetType == TargetType.FusionTower)
        {
            ControlledVariable variable = ControlledVariable.Neutral;
            if(target.SecondaryId != -1)
            {
                variable = target.isPlayerTeam ? ControlledVariable.ByTeam1 : ControlledVariable.ByTeam2;
            }
            UpdateTowerCount(target.id, variable);
            statsView.OwnerTowerChanged(variable, target.id);
        }
	}

    ControlledVariable[] towersControlledVariable = { ControlledVariable.Neutral, ControlledVariable.Neutral, ControlledVariable.Neutral };
    void UpdateTowerCount(int id, ControlledVariable variable)
    {
        towersControlledVariable[id] = variable;

        int blue = 0;
        int red = 0;
        for(int i = 0; i < towersControlledVariable.Length; i++)
        {
            if(towersControlledVariable[i] == ControlledVariable.ByTeam1)
            {
                blue++;
            }
            else if (towersControlledVariable[i] == ControlledVariable.ByTeam2)
            {
                red++;
            }
        }
        statsView.UpdateTowerCounts(blue, red);
    }

	private void OnFrameworkInitialized()
	{
		statsView.gameObject.SetActive(true);
	}
}
