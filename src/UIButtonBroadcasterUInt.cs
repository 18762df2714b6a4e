/*
 * A button that, on click, sends its unsigned value (a list index, for instance) to the chain
 * listeners on the listener transform.
 */
using Svelto.SignalChain;
using UnityEngine;

public sealed class UIButtonBroadcasterUInt : MonoBehaviour
{
    public Transform listener;
    public uint sendValue;

    public void OnClick()
    {
        new SignalChain(listener).Send(sendValue);
    }
}
