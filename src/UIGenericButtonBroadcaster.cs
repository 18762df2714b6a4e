/*
 * A button that, on click, sends its ButtonType to the chain listeners on the listener transform.
 */
using Svelto.SignalChain;
using UnityEngine;

public sealed class UIGenericButtonBroadcaster : MonoBehaviour
{
    public Transform listener;
    public ButtonType buttonType;

    public void OnClick()
    {
        new SignalChain(listener).Send(buttonType);
    }
}
