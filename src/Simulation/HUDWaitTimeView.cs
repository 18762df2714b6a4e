/*
 * The HUD's respawn wait: the time left as text and as a filling bar, with a pulse each time the
 * shown second changes. It hands itself to the WaitTimeHudController that drives it.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    public sealed class HUDWaitTimeView : MonoBehaviour, ComponentBase2
    {
        public UILabel timeLabel;
        public UISprite timeBar;
        public Animation pulse;

        [Inject]
        internal WaitTimeHudController Controller { private get; set; }

        public string text { get; private set; }

        public float fill { get; private set; }

        public void OnDependenciesInjected()
        {
            Controller.SetWaitView(this);
        }

        /// <summary>
        /// Shows the time left.
        /// </summary>
        internal void ShowTime(string time)
        {
            text = time;
            if (timeLabel != null)
            {
                timeLabel.text = time;
            }
        }

        /// <summary>
        /// Pulses the time left once.
        /// </summary>
        internal void Pulse()
        {
            if (pulse != null)
            {
                pulse.Play();
            }
        }

        /// <summary>
        /// Fills the bar by the share of the wait that is left.
        /// </summary>
        internal void SetFill(float share)
        {
            fill = share;
            if (timeBar != null)
            {
                timeBar.fillAmount = share;
            }
        }

        /// <summary>
        /// Empties the bar when the wait is called off.
        /// </summary>
        internal void ClearFill(float share)
        {
            SetFill(share);
        }
    }
}
