/*
 * The Pit's HUD: the first three places of the leaderboard, the local player's place, the kill
 * streak messages and a message line. It registers with the injected PitModeHudPresenter on Start
 * and leaves it on OnDestroy; the presenter calls the Show methods. A place whose score is shown
 * highlights the name when it is the local player's.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation.Pit
{
    public sealed class PitModeHudView : MonoBehaviour
    {
        public UILabel firstPlaceNameLabel;
        public UILabel firstPlaceScoreLabel;
        public UILabel secondPlaceNameLabel;
        public UILabel secondPlaceScoreLabel;
        public UILabel thirdPlaceNameLabel;
        public UILabel thirdPlaceScoreLabel;
        public UILabel localPositionLabel;
        public UILabel localScoreLabel;
        public UILabel killStreakLabel;
        public UILabel opponentKillStreakLabel;
        public UILabel messageLabel;
        public GameObject killStreakLostWidget;
        public Color localPlayerColor = Color.yellow;
        public Color otherPlayerColor = Color.white;

        [Inject]
        internal PitModeHudPresenter Presenter { private get; set; }

        void Start()
        {
            if (Presenter != null)
            {
                Presenter.SetHudView(this);
            }
        }

        void OnDestroy()
        {
            if (Presenter != null)
            {
                Presenter.ClearHudView(this);
            }
        }

        public void ClearLeaderboard()
        {
            ShowPlace(firstPlaceNameLabel, firstPlaceScoreLabel, null, 0, false);
            ShowPlace(secondPlaceNameLabel, secondPlaceScoreLabel, null, 0, false);
            ShowPlace(thirdPlaceNameLabel, thirdPlaceScoreLabel, null, 0, false);
        }

        public void ShowFirstPlace(MachineScore entry, bool isLocalPlayer)
        {
            ShowPlace(firstPlaceNameLabel, firstPlaceScoreLabel, entry.playerName, entry.score, isLocalPlayer);
        }

        public void ShowSecondPlace(MachineScore entry, bool isLocalPlayer)
        {
            ShowPlace(secondPlaceNameLabel, secondPlaceScoreLabel, entry.playerName, entry.score, isLocalPlayer);
        }

        public void ShowThirdPlace(MachineScore entry, bool isLocalPlayer)
        {
            ShowPlace(thirdPlaceNameLabel, thirdPlaceScoreLabel, entry.playerName, entry.score, isLocalPlayer);
        }

        public void ShowLocalPlayerPosition(bool isLeader, int position, MachineScore entry)
        {
            localPositionLabel.text = position.ToString();
            localPositionLabel.color = isLeader ? localPlayerColor : otherPlayerColor;
            localScoreLabel.text = entry.score.ToString();
        }

        public void ShowMessage(string message, uint value, bool isLocalPlayer)
        {
            messageLabel.text = message;
            messageLabel.color = isLocalPlayer ? localPlayerColor : otherPlayerColor;
            messageLabel.gameObject.SetActive(true);
        }

        public void ShowKillStreak(uint streak)
        {
            killStreakLabel.text = streak.ToString();
            killStreakLabel.gameObject.SetActive(true);
            killStreakLostWidget.SetActive(false);
        }

        public void ShowKillStreakLost()
        {
            killStreakLabel.gameObject.SetActive(false);
            killStreakLostWidget.SetActive(true);
        }

        public void ShowOpponentKillStreak(uint streak, bool isLocalPlayer, string playerName)
        {
            opponentKillStreakLabel.text = playerName + streak;
            opponentKillStreakLabel.color = isLocalPlayer ? localPlayerColor : otherPlayerColor;
            opponentKillStreakLabel.gameObject.SetActive(true);
        }

        void ShowPlace(UILabel nameLabel, UILabel scoreLabel, string playerName, uint score, bool isLocalPlayer)
        {
            bool shown = playerName != null;
            nameLabel.gameObject.SetActive(shown);
            scoreLabel.gameObject.SetActive(shown);
            if (shown)
            {
                nameLabel.text = playerName;
                nameLabel.color = isLocalPlayer ? localPlayerColor : otherPlayerColor;
                scoreLabel.text = score.ToString();
            }
        }
    }
}
