/*
 * Shows a shared loading overlay while any shop load is running and blocks keyboard shortcuts
 * meanwhile. The overlay is built on first use, kept hidden while it is set up, and then reused. A
 * counter tracks open loads, so each NotifyLoading must be matched by one NotifyLoadingDone.
 */
using Svelto.IoC;
using Svelto.Factories;
using UnityEngine;

namespace Mothership
{
    public class RobotShopLoadingPresenter
    {
        [Inject]
        internal GuiScreenController ShortCuts
        {
            private get;
            set;
        }

        [Inject]
        internal IGameObjectFactory LoadingScreenFactory
        {
            private get;
            set;
        }

        int _loadingCount;
        GameObject _loadingPopupInstance;

        public void NotifyLoading()
        {
            if (_loadingPopupInstance == null)
            {
                _loadingPopupInstance = LoadingScreenFactory.Build(StringResolver.ResolveString(85320435));
                _loadingPopupInstance.name = StringResolver.ResolveString(85274654);
                _loadingPopupInstance.SetActive(false);
                _loadingPopupInstance.GetComponent<GenericLoadingScreen>().text = StringResolver.ResolveString(85274683);
            }

            _loadingCount++;
            _loadingPopupInstance.SetActive(true);
            
            ShortCuts.SetShortCutModeTo(ShortCutMode.NoKeyboardInputAllowed);
        }

        public void NotifyLoadingDone()
        {
            _loadingCount--;
            
            // Only the last load to finish hides the overlay. With two loads started, the count
            // goes 2, 1, 0, and shortcuts come back only at 0.
            if (_loadingCount == 0)
            {
                _loadingPopupInstance.SetActive(false);
                
                ShortCuts.SetShortCutModeTo(ShortCutMode.AllShortCuts);
            }
        }
    }
}
