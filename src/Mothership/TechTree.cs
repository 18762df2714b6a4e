/*
 * Shows and hides the tech tree screen by toggling its GameObject. It registers itself with
 * TechTreeScreen on Start and starts hidden. A refresh request made while the tree is hidden
 * cannot reach the layout, so it is remembered and applied on the next Show.
 */
using UnityEngine;
using Svelto.IoC;

namespace Mothership
{
    public sealed class TechTree : MonoBehaviour
    {
        [Inject] internal TechTreeScreen Registry { private get; set; }

        /// <summary>
        /// _isVisible mirrors the last Show or Hide call. _showRequestedIfHidden records a refresh
        /// that arrived when no active layout could be found.
        /// </summary>
        bool _isVisible;
        bool _showRequestedIfHidden;

        private void Start()
        {
            Registry.TechTreeView = this;
            Hide();
        }

        public void Show()
        {
            _isVisible = true;
            gameObject.SetActive(true);
            var layout = gameObject.GetComponentInChildren<TechTreeLayout>();
            if (layout != null)
            {
                layout.ShowTechTree();

                if (_showRequestedIfHidden)
                {
                    layout.RefreshUnlockedItems();

                    _showRequestedIfHidden = false;
                }
            }

            AnalyticsEvents.LogQuestComplete();
        }

        public void Hide()
        {
            _isVisible = false;
            this.gameObject.SetActive(false);
        }

        public bool IsActive()
        {
            return _isVisible;
        }

        internal void RequestLayoutRefresh()
        {
            // GetComponentInChildren skips inactive objects by default. While the tree is hidden
            // this returns null, so the refresh is deferred to Show.
            var layout = gameObject.GetComponentInChildren<TechTreeLayout>();
            if (layout != null)
            {
                layout.RefreshUnlockedItems();
            }
            else
            {
                _showRequestedIfHidden = true;
            }
        }
    }
}
