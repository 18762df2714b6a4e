/*
 * The pop-up that asks the player to rate the rented robot they are using: its name, its
 * thumbnail and two scores (style and combat) picked on sliders, as whole stars. Confirming
 * raises the rating and hides the pop-up; closing just hides it. Start binds it to
 * RateYourRobotController and hides it.
 */
using System;
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

namespace Mothership
{
    public sealed class RateYourRobotPopup : MonoBehaviour, IChainListener
    {
        public UILabel robotNameLabel;
        public UITexture thumbnail;
        public UISlider styleScore;
        public UISlider combatScore;
        public uint maxScore = 5;

        Action<uint, uint> _onRatingConfirmed;

        [Inject]
        internal RateYourRobotController Controller { private get; set; }

        public event Action<uint, uint> OnRatingConfirmedEvent
        {
            add { _onRatingConfirmed += value; }
            remove { _onRatingConfirmed -= value; }
        }

        void Start()
        {
            Controller.BindRatingPopup(this);
            gameObject.SetActive(false);
        }

        public void Show(string robotName)
        {
            robotNameLabel.text = robotName;
            gameObject.SetActive(true);
        }

        public void ShowThumbnail(Texture2D texture)
        {
            thumbnail.mainTexture = texture;
        }

        public void Listen(object message)
        {
            if (message is ButtonType)
            {
                switch ((ButtonType)message)
                {
                    case ButtonType.Confirm:
                        gameObject.SetActive(false);
                        if (_onRatingConfirmed != null)
                        {
                            _onRatingConfirmed((uint)Mathf.RoundToInt(styleScore.value * maxScore), (uint)Mathf.RoundToInt(combatScore.value * maxScore));
                        }
                        break;
                    case ButtonType.Close:
                    case ButtonType.Cancel:
                        gameObject.SetActive(false);
                        break;
                }
            }
        }
    }
}
