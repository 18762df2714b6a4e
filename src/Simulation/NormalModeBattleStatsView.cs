/*
 * Shows team base progress bars, fusion tower hexagons, upgrade pips, and percentage and time
 * labels for the normal battle mode, driven by NormalModeBattleStatsPresenter, which receives this view in
 * OnDependenciesInjected. Each bar or hexagon is wrapped in a SliderBarAnimator stored by
 * TargetType and index. Those slots start as null and are filled by SetSliderBar and
 * SetFusionTowerHexagon, so for any index the Update*Slider methods must be called after them. A
 * SliderBarAnimator tweens the foreground fill and then the background fill by a delta, and deltas
 * that arrive during a tween are summed and played as one follow-up step.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;
using Holoville.HOTween;

namespace Simulation
{
    public class NormalModeBattleStatsView : MonoBehaviour, ComponentBase2
    {
        public UISprite friendSliderForeground;
        public UISprite friendSliderBackground;
        public UISprite enemySliderForeground;
        public UISprite enemySliderBackground;
        public UISprite[] TowerHexagons;
        public UISprite[] TeamUpgrades;
        public UISprite[] EnemyUpgrades;
        public UILabel protonivityTeamLabel;
        public UILabel protonivityEnemyLabel;
        public UILabel reduceTimeTeamLabel;
        public UILabel reduceTimeEnemyLabel;
        public GameObject fusionTowersPanel;
        public GameObject timer;
        public Color friendColour;
        public Color enemyColour;
        public Color upgradesInactiveColour;
        public float TimerAlternativeYPosition = -58f;

        /// <summary>
        /// Keyed by target type; each array holds one animator per slot, and a slot stays null
        /// until it is set up.
        /// </summary>
        private Dictionary<TargetType, SliderBarAnimator[]> _hexagonTransitionDataArray = new Dictionary<TargetType, SliderBarAnimator[]>();

        [Inject]
        internal NormalModeBattleStatsPresenter BattleStatsEngine { private get; set; }

        public void OnDependenciesInjected()
        {
            // Create the team base and fusion tower transition data arrays
            _hexagonTransitionDataArray.Add(TargetType.TeamBase, new SliderBarAnimator[2]);
            // The team base array has a fixed two slots, filled by playerIndex in SetSliderBar,
            // while the tower array has one slot per hexagon sprite.
            _hexagonTransitionDataArray.Add(TargetType.FusionTower, new SliderBarAnimator[TowerHexagons.Length]);

            // The view is handed to the presenter only after both arrays exist, since the
            // presenter's calls index into them.
            BattleStatsEngine.SetStatsView(this);
        }

        internal void UpdateFusionTowerSlider(int i, float f)
        {
            // f is a change added to the current fill, not an absolute value; for example, a fill
            // of 0.3 with f = 0.2 tweens to 0.5.
            _hexagonTransitionDataArray[TargetType.FusionTower][i].QueueFill(f);
        }

        internal void UpdateTeamBaseSlider(int i, float f)
        {
            _hexagonTransitionDataArray[TargetType.TeamBase][i].QueueFill(f);
        }


        /// <summary>
        /// A Faction other than Friend or Enemy leaves the slot untouched, so on first use it stays
        /// null.
        /// </summary>
        internal void SetSliderBar(Faction team, int playerIndex)
        {
            if (team == Faction.Friend)
            {
                SliderBarAnimator hexagonTransitionData = new SliderBarAnimator(friendSliderForeground, friendSliderBackground);
                _hexagonTransitionDataArray[TargetType.TeamBase][playerIndex] = hexagonTransitionData;
            }
            else if (team == Faction.Enemy)
            {
                SliderBarAnimator hexagonTransitionData = new SliderBarAnimator(enemySliderForeground, enemySliderBackground);
                _hexagonTransitionDataArray[TargetType.TeamBase][playerIndex] = hexagonTransitionData;
            }           
        }

        internal void SetFusionTowerHexagon(Faction team, int tower)
        {
            if (team == Faction.Friend)
            {
                TowerHexagons[tower].color = friendColour;
            }
            else if (team == Faction.Enemy)
            {
                TowerHexagons[tower].color = enemyColour;
            }

            // The first call for a tower only creates an animator over the hexagon sprite with no
            // background. Later calls recolour the sprite and queue a delta of 1.0 added to its
            // current fill.
            if (_hexagonTransitionDataArray[TargetType.FusionTower][tower] == null)
            {
                var hexagonTransitionData = new SliderBarAnimator(TowerHexagons[tower], null);
                _hexagonTransitionDataArray[TargetType.FusionTower][tower] = hexagonTransitionData;
            }
            else
            {
                _hexagonTransitionDataArray[TargetType.FusionTower][tower].QueueFill(1f);
            }
        }

        private void OnDestroy()
        {
            // Stops any running tweens so they no longer write to sprites that are being
            // destroyed.
            OnDestroyTransitions(TargetType.TeamBase);
            OnDestroyTransitions(TargetType.FusionTower);
            if (BattleStatsEngine != null)
            {
                BattleStatsEngine.BindEvents();
            }
        }

        private void OnDestroyTransitions(TargetType targetType)
        {
            // Both keys exist only after OnDependenciesInjected has run; a null slot means that
            // bar was never set up and is skipped.
            foreach (var hexagonStatus in _hexagonTransitionDataArray[targetType])
            {
                if (hexagonStatus != null)
                {
                    hexagonStatus.StopTween();
                }
            }
        }

        /// <summary>
        /// The counts light pips from the first index onward. For example, amount 2 with four
        /// sprites gives indices 0 and 1 friendColour and indices 2 and 3 the inactive colour. A
        /// count at or above the array length lights every pip, and zero or a negative count lights
        /// none.
        /// </summary>
        internal void UpdateUpgradeColours(int amount, int enemyAmount)
        {
            for (int i = 0; i < TeamUpgrades.Length; i++)
            {
                UISprite sprite = TeamUpgrades[i];

                sprite.color = i < amount ? friendColour : upgradesInactiveColour;
            }

            for (int i = 0; i < EnemyUpgrades.Length; i++)
            {
                UISprite sprite = EnemyUpgrades[i];

                sprite.color = i < enemyAmount ? enemyColour : upgradesInactiveColour;
            }
        }

        internal void SetProtonivityLabels(string teamAmount, string enemyAmount)
        {
            // The strings are shown as given with a percent sign appended, so "40" becomes "40%".
            protonivityTeamLabel.text = teamAmount + "%";
            protonivityEnemyLabel.text = enemyAmount + "%";
        }

        internal void ShowFusionTowersPanel()
        {
            fusionTowersPanel.SetActive(true);
            // Opening the tower panel moves the timer to TimerAlternativeYPosition (default -58)
            // in its local space, keeping x and z.
            Vector3 pos = timer.transform.localPosition;
            pos.y = TimerAlternativeYPosition;
            timer.transform.localPosition = pos;
        }

        internal void SetReduceTimeLabels(string teamValue, string enemyValue)
        {
            // For example, "5" is shown as "+5 s".
            reduceTimeTeamLabel.text = "+" + teamValue + " s";
            reduceTimeEnemyLabel.text = "+" + enemyValue + " s";
        }

        /// <summary>
        /// Tweens a foreground sprite's fill, and an optional background sprite's fill, by relative
        /// deltas, one step at a time.
        /// </summary>
        private sealed class SliderBarAnimator
        {
            private Sequence _sequence;
            private UISprite _foreground;
            private UISprite _background;
            /// <summary>
            /// True from the start of a step until its sequence completes; while it is true, new
            /// deltas are accumulated instead of starting another tween.
            /// </summary>
            private bool _isTransitioning;
            private float _pendingTransitionDelta;

            public SliderBarAnimator(UISprite foreground, UISprite background)
            {
                _foreground = foreground;
                _background = background;
            }

            public void QueueFill(float delta)
            {
                if (_isTransitioning)
                {
                    // For example, deltas of 0.1 and 0.05 arriving during a tween add up to 0.15,
                    // which is played as a single step after the current one ends.
                    _pendingTransitionDelta += delta;
                }
                else
                {
                    DoTransitionStep(delta);
                }
            }

            void DoTransitionStep(float delta)
            {
                _isTransitioning = true;
                // The pending sum is reset here because its value has just been handed over as
                // this step's delta.
                _pendingTransitionDelta = 0.0f;
                StartTransition(delta);
            }

            void StartTransition(float delta)
            {
                // The target is measured from the fill at the moment the step starts, which
                // already includes any earlier completed steps.
                float progressToChangeTo = _foreground.fillAmount + delta;

                _sequence = new Sequence(new SequenceParms().OnComplete(OnCompleteTransition));

                _sequence.Append(HOTween.To(_foreground, 0.2f, new TweenParms().Prop("fillAmount", progressToChangeTo).Ease(EaseType.EaseOutSine)));

                // Background doesn't exist in the debug rectangle gui displays
                if (_background != null)
                {
                    // Appended after the foreground tween, so the background moves only after the
                    // foreground's 0.2 s, giving a 0.4 s step with a trailing fill.
                    _sequence.Append(HOTween.To(_background, 0.2f, new TweenParms().Prop("fillAmount", progressToChangeTo).Ease(EaseType.EaseInSine)));
                }

                _sequence.Play();
            }

            void OnCompleteTransitionStep()
            {
                // A zero sum ends the chain, which covers both no mid-tween deltas and deltas that
                // cancel out, such as +0.2 followed by -0.2.
                if (_pendingTransitionDelta != 0.0f)
                {
                    DoTransitionStep(_pendingTransitionDelta);
                }
            }

            internal void StopTween()
            {
                if (_sequence != null)
                {
                    _sequence.Kill();
                }
            }

            void OnCompleteTransition()
            {
                // The flag is cleared before chaining because DoTransitionStep sets it again for
                // the next step.
                _isTransitioning = false;
                OnCompleteTransitionStep();
            }   

        }
    }
}
