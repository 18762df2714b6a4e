/*
 * The HUD's bonus line: the kind of the last bonus the local player earned in the battle and how
 * many of that kind so far. Hidden until the first bonus; it hands itself to BattleHudPresenter.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    public sealed class BonusHudView : MonoBehaviour, ComponentBase2
    {
        public UILabel bonusLabel;

        [Inject]
        internal BattleHudPresenter Presenter { private get; set; }

        public void OnDependenciesInjected()
        {
            Presenter.SetBonusView(this);
        }

        internal void ShowBonus(ModifierType kind, uint count)
        {
            bonusLabel.text = kind + " " + count;
            gameObject.SetActive(true);
        }
    }
}
