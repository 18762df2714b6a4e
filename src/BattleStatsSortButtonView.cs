/*
 * A column header of the battle's scoreboard: a click sorts the players by the column's statistic,
 * the other way round on a second click, and resets the other headers.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class BattleStatsSortButtonView : MonoBehaviour, ComponentBase2
{
    public InGameStatId statId;
    public GameObject ascendingArrow;
    public GameObject descendingArrow;

    bool _ascending;

    [Inject]
    internal BattleStatsPresenter Presenter { private get; set; }

    public void OnDependenciesInjected()
    {
        Presenter.RegisterSortButton(this);
    }

    public void ResetSorting()
    {
        _ascending = false;
        ShowArrow(null);
    }

    void OnClick()
    {
        _ascending = !_ascending;
        ShowArrow(_ascending ? ascendingArrow : descendingArrow);
        Presenter.ResetOtherSortButtons(this);
        if (statId == InGameStatId.None)
        {
            Presenter.SortDefault(_ascending);
        }
        else
        {
            Presenter.SortByStat(statId, _ascending);
        }
    }

    void ShowArrow(GameObject arrow)
    {
        if (ascendingArrow != null)
        {
            ascendingArrow.SetActive(arrow == ascendingArrow);
        }
        if (descendingArrow != null)
        {
            descendingArrow.SetActive(arrow == descendingArrow);
        }
    }
}
