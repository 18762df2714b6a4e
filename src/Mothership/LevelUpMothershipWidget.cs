/*
 * The garage's level-up panel: the new level, the CPU it adds and, page by page, the items the
 * level unlocks (a sprite and a title each). It hands itself to the LevelUpPresenter once its
 * dependencies are in and starts hidden. Opening, page turns and closing take effect at once and
 * then call back.
 */
using System;
using Svelto.IoC;
using UnityEngine;

namespace Mothership
{
    internal sealed class LevelUpMothershipWidget : MonoBehaviour, ComponentBase2
    {
        public UILabel levelLabel;
        public UILabel cpuLabel;
        public UISprite itemSprite;
        public UILabel itemTitle;
        public GameObject itemPage;

        bool _isActive;

        [Inject]
        internal LevelUpPresenter Presenter { private get; set; }

        public void OnDependenciesInjected()
        {
            Presenter.SetWidget(this);
            Hide();
        }

        public void SetLevelNumber(uint level)
        {
            levelLabel.text = level.ToString();
        }

        public void SetCpuIncrement(uint cpu)
        {
            cpuLabel.text = cpu.ToString();
        }

        public void Show()
        {
            _isActive = true;
            gameObject.SetActive(true);
            itemPage.SetActive(false);
        }

        public void Show(string sprite, string title, Action onShown)
        {
            Show();
            SetPage(sprite, title);
            onShown();
        }

        public void OpenFirstPage()
        {
            itemPage.SetActive(true);
        }

        public void ShowNextPage(string sprite, string title)
        {
            SetPage(sprite, title);
        }

        public void CloseLastPage(Action onClosed)
        {
            itemPage.SetActive(false);
            onClosed();
        }

        public void PlayHideAimation(Action onHidden)
        {
            onHidden();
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

        void SetPage(string sprite, string title)
        {
            itemSprite.spriteName = sprite;
            itemTitle.text = title;
        }
    }
}
