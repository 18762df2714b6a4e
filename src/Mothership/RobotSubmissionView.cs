/*
 * The dialog that uploads the current robot to the community shop: its thumbnail, the name and
 * description the player types, the two tier values the robot falls under and the upload cost.
 * Confirming raises the upload with the name and description (only when the player can afford
 * it); UpdatePanel asks for a new thumbnail from the camera. Start binds it to
 * RobotUploadController and hides it.
 */
using System;
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

namespace Mothership
{
    public sealed class RobotSubmissionView : MonoBehaviour, IChainListener
    {
        public UIInput nameInput;
        public UIInput descriptionInput;
        public UITexture thumbnail;
        public UILabel firstTierValueLabel;
        public UILabel secondTierValueLabel;
        public UILabel costLabel;
        public UIButton confirmButton;

        Action<string, string> _onUploadConfirmed;
        Action _onCameraTransformationUpdated;

        [Inject]
        internal RobotUploadController Controller { private get; set; }

        public event Action<string, string> OnUploadConfirmedEvent
        {
            add { _onUploadConfirmed += value; }
            remove { _onUploadConfirmed -= value; }
        }

        public event Action CameraTransformationUpdated
        {
            add { _onCameraTransformationUpdated += value; }
            remove { _onCameraTransformationUpdated -= value; }
        }

        void Start()
        {
            Controller.BindSubmissionView(this);
            gameObject.SetActive(false);
        }

        public void Show(string robotName, Texture2D robotThumbnail, uint firstTierValue, uint secondTierValue, uint cost, bool canAfford)
        {
            nameInput.value = robotName;
            descriptionInput.value = string.Empty;
            thumbnail.mainTexture = robotThumbnail;
            firstTierValueLabel.text = firstTierValue.ToString();
            secondTierValueLabel.text = secondTierValue.ToString();
            costLabel.text = cost.ToString();
            confirmButton.isEnabled = canAfford;
            gameObject.SetActive(true);
        }

        public void UpdateThumbnail(Texture2D robotThumbnail)
        {
            thumbnail.mainTexture = robotThumbnail;
        }

        public void Listen(object message)
        {
            if (message is ButtonType)
            {
                switch ((ButtonType)message)
                {
                    case ButtonType.Confirm:
                        if (confirmButton.isEnabled)
                        {
                            gameObject.SetActive(false);
                            if (_onUploadConfirmed != null)
                            {
                                _onUploadConfirmed(nameInput.value, descriptionInput.value);
                            }
                        }
                        break;
                    case ButtonType.Cancel:
                        gameObject.SetActive(false);
                        break;
                    case ButtonType.UpdatePanel:
                        if (_onCameraTransformationUpdated != null)
                        {
                            _onCameraTransformationUpdated();
                        }
                        break;
                }
            }
        }
    }
}
