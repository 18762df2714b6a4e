/*
 * The dialogue where the player picks the kind of battle to fight: Battle Online, Classic, Pit or
 * Ranked. Each mode shows whether it can be played and, when it cannot, why. Picking a mode that
 * can be played makes it the game mode and opens the battle countdown. It hands itself to the
 * PlanetDialoguePresenter that drives it.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

namespace Mothership
{
    public sealed class EnterPlanetDialogue : MonoBehaviour, ComponentBase2
    {
        public UIButton battleOnlineButton;
        public UIButton classicButton;
        public UIButton pitButton;
        public UIButton rankedButton;
        public UILabel messageLabel;

        readonly Dictionary<GameModeType, GameModeAvailabilityState> _availability = new Dictionary<GameModeType, GameModeAvailabilityState>();
        bool _active;

        [Inject]
        internal PlanetDialoguePresenter Presenter { private get; set; }

        [Inject]
        internal GameModeService GameModes { private get; set; }

        [Inject]
        internal GuiScreenController Screens { private get; set; }

        [Inject]
        internal GameModeAvailabilityMessages Messages { private get; set; }

        public void OnDependenciesInjected()
        {
            Presenter.SetPlanetDialogue(this);
        }

        void Start()
        {
            AddClick(battleOnlineButton, OnBattleOnlineClicked);
            AddClick(classicButton, OnClassicClicked);
            AddClick(pitButton, OnPitClicked);
            AddClick(rankedButton, OnRankedClicked);
        }

        internal bool IsActive()
        {
            return _active;
        }

        internal void Show()
        {
            _active = true;
            gameObject.SetActive(true);
        }

        internal void Hide()
        {
            _active = false;
            gameObject.SetActive(false);
        }

        internal void SetBattleOnlineAvailability(GameModeAvailabilityState state)
        {
            SetAvailability(GameModeType.Normal, battleOnlineButton, state);
        }

        internal void SetClassicModeAvailability(GameModeAvailabilityState state)
        {
            SetAvailability(GameModeType.ClassicMode, classicButton, state);
        }

        internal void SetPitModeAvailability(GameModeAvailabilityState state)
        {
            SetAvailability(GameModeType.Pit, pitButton, state);
        }

        internal void SetRankedModeAvailability(GameModeAvailabilityState state)
        {
            SetAvailability(GameModeType.Ranked, rankedButton, state);
        }

        public GameModeAvailabilityState GetAvailability(GameModeType mode)
        {
            GameModeAvailabilityState state;
            return _availability.TryGetValue(mode, out state) ? state : GameModeAvailabilityState.Enabled;
        }

        public void OnBattleOnlineClicked()
        {
            Pick(GameModeType.Normal);
        }

        public void OnClassicClicked()
        {
            Pick(GameModeType.ClassicMode);
        }

        public void OnPitClicked()
        {
            Pick(GameModeType.Pit);
        }

        public void OnRankedClicked()
        {
            Pick(GameModeType.Ranked);
        }

        void SetAvailability(GameModeType mode, UIButton button, GameModeAvailabilityState state)
        {
            _availability[mode] = state;
            if (button != null)
            {
                button.isEnabled = state == GameModeAvailabilityState.Enabled;
            }
        }

        /// <summary>
        /// A mode that can't be played only says why.
        /// </summary>
        void Pick(GameModeType mode)
        {
            GameModeAvailabilityState state = GetAvailability(mode);
            if (state != GameModeAvailabilityState.Enabled)
            {
                if (messageLabel != null)
                {
                    messageLabel.text = Messages.GetMessage(state);
                }
                return;
            }
            GameModes.SetGameMode(mode);
            Screens.ShowScreen(GuiScreens.BattleCountdown, GuiInputType.Show);
        }

        static void AddClick(UIButton button, EventDelegate.Callback onClick)
        {
            if (button != null)
            {
                EventDelegate.Add(button.onClick, onClick);
            }
        }
    }
}
