/*
 * Forwards team progress to a stats view, split into own-team and other-team updates. After
 * injection, it subscribes one listener per team from GameTime, choosing the handler by whether
 * the team is the local one. BindView supplies the view and sets its boss flag.
 */
using System.Collections.Generic;

internal sealed class TeamStatsPresenter : ComponentBase2
{
	private TeamBaseStatsView view;

	private TeamBaseEvents teamStatsProvider;

	[Svelto.IoC.Inject]
	public TeamBaseEvents TeamStatsProvider
	{
		private get
		{
			return teamStatsProvider;
		}
		set
		{
			teamStatsProvider = value;
		}
	}

	public void OnDependenciesInjected()
	{
		int localTeam = GameTime.GetLocalTeam();
		HashSet<int> teams = GameTime.GetTeams();
		foreach (int team in teams)
		{
			if (team == localTeam)
			{
				TeamStatsProvider.AddProgressListener(team, OnLocalTeamStats);
			}
			else
			{
				TeamStatsProvider.AddProgressListener(team, OnOtherTeamStats);
			}
		}
	}

	public void BindView(TeamBaseStatsView statsView)
	{
		bool isBoss = GameTime.IsBoss();
		view = statsView;
		view.SetIsBoss(isBoss);
	}

	/// <summary>
	/// Both handlers use the view directly, so BindView must run before progress arrives.
	/// </summary>
	public void OnLocalTeamStats(float progress)
	{
		view.UpdateStats(ownTeam: true, progress);
	}

	public void OnOtherTeamStats(float progress)
	{
		view.UpdateStats(ownTeam: false, progress);
	}
}
