/*
 * The capture progress of the two teams in Classic and Challenge battles, and whether the local
 * player's team faces the boss. It hands itself to the TeamStatsPresenter that drives it.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class TeamBaseStatsView : MonoBehaviour, ComponentBase2
{
    public UISprite ownTeamBar;
    public UISprite otherTeamBar;
    public GameObject bossMarker;

    [Inject]
    internal TeamStatsPresenter Presenter { private get; set; }

    public bool isBoss { get; private set; }

    public float ownTeamProgress { get; private set; }

    public float otherTeamProgress { get; private set; }

    public void OnDependenciesInjected()
    {
        Presenter.BindView(this);
    }

    internal void SetIsBoss(bool boss)
    {
        isBoss = boss;
        if (bossMarker != null)
        {
            bossMarker.SetActive(boss);
        }
    }

    internal void UpdateStats(bool ownTeam, float progress)
    {
        if (ownTeam)
        {
            ownTeamProgress = progress;
            if (ownTeamBar != null)
            {
                ownTeamBar.fillAmount = progress;
            }
        }
        else
        {
            otherTeamProgress = progress;
            if (otherTeamBar != null)
            {
                otherTeamBar.fillAmount = progress;
            }
        }
    }
}
