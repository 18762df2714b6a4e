/*
 * Opens the configured web address when a signal chain delivers a Confirm button value. Any other
 * payload, and an empty address, is ignored.
 */
using UnityEngine;
using Svelto.SignalChain;

public sealed class OpenURLOnButtonConfirm : MonoBehaviour, IChainListener
{
    public string url = string.Empty;

    public void Listen(object userData)
    {
        if (userData is ButtonType)
        {
            ButtonType type = (ButtonType)userData;

            if (type == ButtonType.Confirm && url != string.Empty)
            {
                Application.OpenURL(url);
            }
        }
    }
}
