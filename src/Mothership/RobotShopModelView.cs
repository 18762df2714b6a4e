/*
 * The model view of one community robot: its details, and the buttons to close it, rent the
 * robot, take the player's own robot out of the shop or report it with a reason. Start binds it
 * to RobotShopCommunityPresenter and RobotShopPresenter, which subscribe to its events.
 */
using System;
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

namespace Mothership
{
    public sealed class RobotShopModelView : MonoBehaviour, IChainListener
    {
        public UILabel nameLabel;
        public UILabel creatorLabel;
        public UILabel robotRankingLabel;
        public GameObject rentButton;
        public GameObject removeSubmissionButton;
        public GameObject reportAbusePanel;
        public UIInput reportReasonInput;

        Action _onClose;
        Action _onRent;
        Action _onRemoveSubmission;
        Action<string> _onReportAbuse;

        [Inject]
        internal RobotShopCommunityPresenter CommunityPresenter { private get; set; }

        [Inject]
        internal RobotShopPresenter Presenter { private get; set; }

        public event Action OnCloseRequestedEvent
        {
            add { _onClose += value; }
            remove { _onClose -= value; }
        }

        public event Action OnRentRobotRequestedEvent
        {
            add { _onRent += value; }
            remove { _onRent -= value; }
        }

        public event Action OnRemovePlayerShopSubmissionRequestedEvent
        {
            add { _onRemoveSubmission += value; }
            remove { _onRemoveSubmission -= value; }
        }

        public event Action<string> OnReportAbuseRequestedEvent
        {
            add { _onReportAbuse += value; }
            remove { _onReportAbuse -= value; }
        }

        void Start()
        {
            CommunityPresenter.BindModelView(this);
            Presenter.SubscribeToCloseRequests(this);
        }

        /// <summary>Shows a robot; the player's own robot offers removal instead of rental.</summary>
        internal void ShowRobot(CommunityItemModel item, bool isOwnRobot)
        {
            nameLabel.text = item.GetItem().GetName();
            creatorLabel.text = item.GetItem().GetNote();
            robotRankingLabel.text = item.GetItem().GetLevel().ToString();
            rentButton.SetActive(!isOwnRobot);
            removeSubmissionButton.SetActive(isOwnRobot);
            reportAbusePanel.SetActive(false);
        }

        public void Listen(object message)
        {
            if (message is ButtonType)
            {
                switch ((ButtonType)message)
                {
                    case ButtonType.Close:
                        if (_onClose != null)
                        {
                            _onClose();
                        }
                        break;
                    case ButtonType.BeginRentRobot:
                        if (_onRent != null)
                        {
                            _onRent();
                        }
                        break;
                    case ButtonType.RemovePlayerShopSubmission:
                        if (_onRemoveSubmission != null)
                        {
                            _onRemoveSubmission();
                        }
                        break;
                    case ButtonType.StartReportAbuse:
                        reportAbusePanel.SetActive(true);
                        break;
                    case ButtonType.ConfirmReportAbuse:
                        reportAbusePanel.SetActive(false);
                        if (_onReportAbuse != null)
                        {
                            _onReportAbuse(reportReasonInput.value);
                        }
                        break;
                }
            }
        }
    }
}
