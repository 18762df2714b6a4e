/*
 * The welcome screen of the first-battle test: it hands itself to the WelcomeScreenMediator once
 * its dependencies are in and starts hidden. Open shows it; Close hides it and then runs the
 * given action, once, if it was up. Its buttons (ButtonType through the signal chain): Close asks
 * the navigator to leave the screen, and EnteBattle picks the classic mode for the first battle.
 */
using System;
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

namespace Mothership
{
    internal sealed class WelcomeScreen : MonoBehaviour, ComponentBase2, IChainListener
    {
        bool _isOpen;

        [Inject]
        internal WelcomeScreenMediator Mediator { private get; set; }

        [Inject]
        internal GuiScreenController Screens { private get; set; }

        public void OnDependenciesInjected()
        {
            Mediator.SetWelcomeScreen(this);
            gameObject.SetActive(false);
        }

        public void Open()
        {
            _isOpen = true;
            gameObject.SetActive(true);
        }

        public void Close(Action onClosed)
        {
            if (_isOpen == false)
            {
                return;
            }

            _isOpen = false;
            gameObject.SetActive(false);
            onClosed();
        }

        public bool IsReady()
        {
            return _isOpen;
        }

        public void Listen(object message)
        {
            if (message is ButtonType)
            {
                switch ((ButtonType)message)
                {
                    case ButtonType.Close:
                        Screens.ShowScreen(GuiScreens.WelcomeScreen, GuiInputType.Hide);
                        break;
                    case ButtonType.EnteBattle:
                        Mediator.OnPlayClassicClicked(ButtonType.EnteBattle);
                        break;
                }
            }
        }
    }
}
