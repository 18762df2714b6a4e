/*
 * Shows the spectator hint image and text. After injection the view registers itself with its
 * presenter, and the presenter supplies data through ShowHint.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    public class SpectatorHintView : MonoBehaviour, ComponentBase2
    {
        public UITexture hintTexture;
        public UILabel hintLabel;

        [Inject]
        internal SpectatorHintPresenter HintPresenter { get; set; }

        public void OnDependenciesInjected()
        {
            HintPresenter.InitMediator(this);
        }

        internal void ShowHint(SpectatorHintData model)
        {
            // Copies the model's texture and text straight into the NGUI widgets.
            hintTexture.mainTexture = model.spectateHintTexture;
            hintLabel.text = model.spectateHintText;
        }

        void Start()
        {
        }

        void OnEnable()
        {
            // The check skips the refresh if the component is enabled before a presenter has been
            // injected.
            if (HintPresenter != null)
                HintPresenter.RefreshHint();
        }
    }
}
