/*
 * The local player's health bar on the battle HUD. Once injected it hands itself to the
 * LocalPlayerHealthPresenter, which fills the bar with the machine's health (full when the machine
 * is built) and lets go of it when the bar is destroyed.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    internal sealed class LocalPlayerHealthBarView : MonoBehaviour, IInjectable
    {
        public UISprite healthBar;

        [Inject]
        internal LocalPlayerHealthPresenter Presenter { private get; set; }

        public void OnDependenciesInjected()
        {
            Presenter.BindView(this);
        }

        public void InitializeHealth()
        {
            UpdateHealth(1f);
        }

        public void UpdateHealth(float ratio)
        {
            healthBar.fillAmount = Mathf.Clamp01(ratio);
        }

        private void OnDestroy()
        {
            if (Presenter != null)
            {
                Presenter.UnbindView(this);
            }
        }
    }
}
