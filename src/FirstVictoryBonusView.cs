/*
 * The garage badge that tells the player the first-victory bonus is waiting. It hands itself to the
 * FirstVictoryBonusPresenter once its dependencies are in and starts hidden; Show and Hide toggle it.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class FirstVictoryBonusView : MonoBehaviour, ComponentBase2
{
    [Inject]
    internal FirstVictoryBonusPresenter Presenter { private get; set; }

    public void OnDependenciesInjected()
    {
        Presenter.SetView(this);
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
