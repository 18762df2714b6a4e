/*
 * Sends the LOGIN UI event through a BubbleSignal built on this button's transform, aimed at the
 * Login type.
 */
namespace Login
{
    using Svelto.SignalChain;
    using UnityEngine;

    public class LoginButton : MonoBehaviour
    {
        private BubbleSignal<Login> loginLink;

        private void Start()
        {
            loginLink = new BubbleSignal<Login>(transform);
        }

		private void OnClick()
        {
			loginLink.TargetedDispatch<string>(UiEvents.LOGIN);
        }
    }
}
