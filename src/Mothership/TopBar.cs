/*
 * Holds the main menu top bar's buttons and keeps the lit toggle button in step with whichever
 * screen or service last reported being shown. Start subscribes callbacks on the injected
 * services; each callback broadcasts (button, true) through a new SignalChain rooted at
 * toggleButtonGroup. Start then stores the bar on TopBarRegistry and hides it. SetDisplayStyle
 * picks one of four coroutines, run on TaskRunner, to show, partly hide or deactivate the bar. The
 * visible flag read by IsActive changes only through Show and Hide.
 */
using UnityEngine;
using System.Collections;
using Svelto.SignalChain;

namespace Mothership
{
    public sealed class TopBar : MonoBehaviour
    {
        public GameObject testZoneButton;
        public UIPanel menuTab;
        public UIPanel buttonBar;
        public UIPanel settingsButton;

        public Transform toggleButtonGroup;
        public GameObject cubeSelectorButton;
        public GameObject cubeDepotButton;
        public GameObject techTreeButton;
        public GameObject socialButton;
        public GameObject premiumButton;
        public GameObject galaxyCashButton;
        public GameObject shopButton;
        public GameObject newShopButton;
        public GameObject buildButton;
        public GameObject fightButton;
        public GameObject driveButton;
        public GameObject playerStatsButton;
        public GameObject leagueActiveButton;
        public GameObject leagueInactiveButton;

        bool visible = false;
        Animation anim;

        GameObject currentShopButton;

        #region Dependency Injection Members
        [Svelto.IoC.Inject] internal ICursorMode CursorMode
        {
            private get { return _cursorMode; }
            set
            {
                 _cursorMode = value;
            }
        }

        [Svelto.IoC.Inject] internal GarageInputGate TopBarRegistry
        {
            private get { return _topBarRegistry; }
            set
            {
                _topBarRegistry = value;
            }
        }

        [Svelto.IoC.Inject] internal CubeSelectorScreen CubeSelectorService
        {
            private get { return _cubeSelectorService; }
            set
            {
                _cubeSelectorService = value;
            }
        }

        [Svelto.IoC.Inject] internal IShowDepotButton CubeDepotService
        {
            private get { return _cubeDepotService; }
            set
            {
                _cubeDepotService = value;
            }
        }

        [Svelto.IoC.Inject] internal TechTreeScreen TechTreeService
        {
            private get { return _techTreeService; }
            set
            {
                _techTreeService = value;
            }
        }

        [Svelto.IoC.Inject] internal GarageScreenController DriveService
        {
            private get { return _driveService; }
            set
            {
                _driveService = value;
            }
        }

        [Svelto.IoC.Inject] internal SocialScreenComponent SocialService
        {
            private get { return _socialService; }
            set
            {
                _socialService = value;
            }
        }

        [Svelto.IoC.Inject] internal IShowNewShopButton LeagueService
        {
            private get { return _leagueService; }
            set
            {
                _leagueService = value;
            }
        }

        [Svelto.IoC.Inject] internal IShowPremiumButton PremiumService
        {
            private get { return _premiumService; }
            set
            {
                _premiumService = value;
            }
        }

        [Svelto.IoC.Inject] internal IShowGalaxyCashButton GalaxyCashService
        {
            private get { return _galaxyCashService; }
            set
            {
                _galaxyCashService = value;
            }
        }

        [Svelto.IoC.Inject] internal PlanetDialoguePresenter FightService
        {
            private get { return _fightService; }
            set
            {
                _fightService = value;
            }
        }

        [Svelto.IoC.Inject] internal PlayerStatsController PlayerStatsService
        {
            private get { return _playerStatsService; }
            set
            {
                _playerStatsService = value;
            }
        }

        [Svelto.IoC.Inject] internal GuiScreenController GuiService
        {
            private get { return _guiService; }
            set
            {
                _guiService = value;
            }
        }

        [Svelto.IoC.Inject] internal ConfigStore MenuStateService
        {
            private get { return _menuStateService; }
            set
            {
                _menuStateService = value;
            }
        }

        ICursorMode _cursorMode;
        GarageInputGate _topBarRegistry;
        CubeSelectorScreen _cubeSelectorService;
        IShowDepotButton _cubeDepotService;
        TechTreeScreen _techTreeService;
        GarageScreenController _driveService;
        SocialScreenComponent _socialService;
        IShowNewShopButton _leagueService;
        IShowPremiumButton _premiumService;
        IShowGalaxyCashButton _galaxyCashService;
        PlanetDialoguePresenter _fightService;
        PlayerStatsController _playerStatsService;
        GuiScreenController _guiService;
        ConfigStore _menuStateService;
        #endregion

        private void Start()
        {
            anim = GetComponent<Animation>();

            CubeSelectorService.AddShownListener(LightUpCubeSelectorButton);

            CubeDepotService.SubscribeForShowCubeDepotButton(LightUpCubeDepotButton);

            TechTreeService.AddShownListener(LightUpTechTreeButton);

            DriveService.AddEnterHandler(EnableSetupMode);

            SocialService.AddShowCallback(() => { new SignalChain(toggleButtonGroup).Broadcast(socialButton, true); });

            PremiumService.SubscribeForShowPremiumButton(() =>{ new SignalChain(toggleButtonGroup).Broadcast(premiumButton, true); });

            GalaxyCashService.SubscribeForShowGalaxyCashButton(() => { new SignalChain(toggleButtonGroup).Broadcast(galaxyCashButton, true); });

            FightService.AddOnShown(() =>{ new SignalChain(toggleButtonGroup).Broadcast(fightButton, true); });

            LeagueService.SubscribeForShowShopButton(LightUpShopButton);

            GuiService.SubscribeForTopBarToggle(RetrieveHandle);

            PlayerStatsService.AddCloseHandler(() =>{ new SignalChain(toggleButtonGroup).Broadcast(playerStatsButton, true); });

            TopBarRegistry.topBar = this;


            // LightUpShopButton lights newShopButton: shopButton is hidden, and the later
            // assignment replaces the first.
            currentShopButton = shopButton;
            shopButton.gameObject.SetActive(false);
            newShopButton.gameObject.SetActive(true);

            currentShopButton = newShopButton;

            // Only clears the visible flag; the bar's GameObject stays active.
            Hide();
        }

        /// <summary>
        /// Each light-up helper builds a fresh SignalChain on toggleButtonGroup and broadcasts its
        /// button with true.
        /// </summary>
        private void LightUpShopButton()
        {
            new SignalChain(toggleButtonGroup).Broadcast(currentShopButton, true);
        }

        private void LightUpCubeSelectorButton()
        {
            new SignalChain(toggleButtonGroup).Broadcast(cubeSelectorButton, true);
        }

        private void LightUpCubeDepotButton()
        {
            new SignalChain(toggleButtonGroup).Broadcast(cubeDepotButton, true);
        }

        private void LightUpTechTreeButton()
        {
            new SignalChain(toggleButtonGroup).Broadcast(techTreeButton, true);
        }

        private void EnableSetupMode()
        {
            new SignalChain(toggleButtonGroup).Broadcast(driveButton, true);
        }

        private void EnableBuildMode()
        {
            new SignalChain(toggleButtonGroup).Broadcast(buildButton, true);
        }

        private void PlayLeagueActive()
        {
            new SignalChain(toggleButtonGroup).Broadcast(leagueActiveButton, true);
        }

        public void Hide()
        {
            visible = false;
        }

        public void Show()
        {
            visible = true;
        }

        public bool IsActive()
        {
            return visible;
        }

        /// <summary>
        /// Each style runs as a coroutine on TaskRunner; a style with no case does nothing.
        /// </summary>
        public void SetDisplayStyle(TopBarStyle style)
        {
            switch (style)
            {
                case TopBarStyle.Default:
                    TaskRunner.Instance.Run(DisplayDefaultStyle(), true);
                    break;
                case TopBarStyle.FullScreenInterface:
                    TaskRunner.Instance.Run(DisplayFullScreenInterfaceStyle(), true);
                    break;
                case TopBarStyle.TimerHidden:
                    TaskRunner.Instance.Run(DisplayTimerHiddenStyle(), true);
                    break;
                case TopBarStyle.OffScreen:
                    TaskRunner.Instance.Run(DisplayOffscreenStyle(), true);
                    break;
            }
        }

        bool showBuildButton = true;
        /// <summary>
        /// Enables or disables every UIButton on the build button and remembers the choice for
        /// BuildModeEnabled. The parameterless overload only lights the button.
        /// </summary>
        public void EnableBuildMode(bool enable)
        {
            showBuildButton = enable;

            foreach (var item in buildButton.GetComponents<UIButton>())
            {
                item.isEnabled = showBuildButton;
            }
        }

        public bool BuildModeEnabled()
        {
            return showBuildButton;
        }

        /// <summary>
        /// Runs on each top bar toggle from GuiService. The menu tab and test zone button are
        /// hidden and come back only when no screen is open, in which case the build button is also
        /// lit.
        /// </summary>
        private void RetrieveHandle()
        {
            menuTab.gameObject.SetActive(false);
            testZoneButton.gameObject.SetActive(false); 

            if (GuiService.GetCurrentScreen() == GuiScreens.None)
            {
                menuTab.gameObject.SetActive(true);
                testZoneButton.gameObject.SetActive(true);
                EnableBuildMode();
            }
        }

        /// <summary>
        /// Activates the bar and waits one frame. It plays the entry sound and animation only when
        /// the button bar was inactive, so repeating this style does not replay them. It also logs
        /// an analytics event and sets a PlayerPrefs int to 1 before marking the bar visible.
        /// </summary>
        IEnumerator DisplayDefaultStyle()
        {
            gameObject.SetActive(true);
            yield return null;

            if (buttonBar.gameObject.activeSelf == false)
            {
                Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85275372), Fabric.EventAction.PlaySound);
                anim.Play(StringResolver.ResolveString(85275287));
                anim.Blend(StringResolver.ResolveString(85275322));
            }

            buttonBar.gameObject.SetActive(true);
            settingsButton.gameObject.SetActive(true);

            AnalyticsEvents.LogBattleStart();
            PlayerPrefs.SetInt(StringResolver.ResolveString(85275309), 1);

            Show();
        }

        /// <summary>
        /// Same as the default style, without the analytics call and the PlayerPrefs write.
        /// </summary>
        IEnumerator DisplayFullScreenInterfaceStyle()
        {
            gameObject.SetActive(true);
            yield return null;

            if (buttonBar.gameObject.activeSelf == false)
            {
                Fabric.EventManager.Instance.PostEvent(StringResolver.ResolveString(85275372), Fabric.EventAction.PlaySound);
                anim.Play(StringResolver.ResolveString(85275287));
                anim.Blend(StringResolver.ResolveString(85275322));
            }

            buttonBar.gameObject.SetActive(true);
            settingsButton.gameObject.SetActive(true);

            Show();
        }

        /// <summary>
        /// Keeps the bar active but hides the menu tab, test zone button, button bar and settings
        /// button; the visible flag is left as it was.
        /// </summary>
        IEnumerator DisplayTimerHiddenStyle()
        {
            gameObject.SetActive(true);

            // toggle off the ones that can be toggled
            menuTab.gameObject.SetActive(false);
            testZoneButton.gameObject.SetActive(false);
            buttonBar.gameObject.SetActive(false);
            settingsButton.gameObject.SetActive(false);
            yield break;
        }

        /// <summary>
        /// Deactivates the whole bar. visible keeps its value, so IsActive can still return true.
        /// </summary>
        IEnumerator DisplayOffscreenStyle()
        {
            gameObject.SetActive(false);
            yield break;
        }
    }
}
