/*
 * The player stats screen: for kills, assists, damage, healing and best score, the player's count
 * and the specs of the robot it was made with. It hands itself to the PlayerStatsController once
 * its dependencies are in and starts hidden; Show and Hide toggle it.
 */
using Svelto.IoC;
using UnityEngine;

namespace Mothership
{
    internal sealed class PlayerStatsScreen : MonoBehaviour, ComponentBase2
    {
        public UILabel killCountLabel;
        public UILabel killSpecsLabel;
        public UILabel assistCountLabel;
        public UILabel assistSpecsLabel;
        public UILabel damageCountLabel;
        public UILabel damageSpecsLabel;
        public UILabel healCountLabel;
        public UILabel healSpecsLabel;
        public UILabel bestScoreLabel;
        public UILabel bestScoreSpecsLabel;

        bool _isActive;

        [Inject]
        internal PlayerStatsController Controller { private get; set; }

        public void OnDependenciesInjected()
        {
            Controller.BindScreen(this);
            Hide();
        }

        public void Show()
        {
            _isActive = true;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            _isActive = false;
            gameObject.SetActive(false);
        }

        public bool IsActive()
        {
            return _isActive;
        }

        public void SetKillCountAndRobotSpecs(string count, string specs)
        {
            killCountLabel.text = count;
            killSpecsLabel.text = specs;
        }

        public void SetAssistCountAndRoboSpecs(string count, string specs)
        {
            assistCountLabel.text = count;
            assistSpecsLabel.text = specs;
        }

        public void SetDamageCountAndRoboSpecs(string count, string specs)
        {
            damageCountLabel.text = count;
            damageSpecsLabel.text = specs;
        }

        public void SetHealCountAndRoboSpecs(string count, string specs)
        {
            healCountLabel.text = count;
            healSpecsLabel.text = specs;
        }

        public void SetBestScoreAndRoboSpecs(string score, string specs)
        {
            bestScoreLabel.text = score;
            bestScoreSpecsLabel.text = specs;
        }
    }
}
