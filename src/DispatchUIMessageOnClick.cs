/*
 * On an NGUI click, sends the configured message string through a BubbleSignal created from this
 * transform in Start.
 */
using UnityEngine;
using Svelto.SignalChain;

public sealed class DispatchUIMessageOnClick : MonoBehaviour
{
    public string message;

    BubbleSignal<Camera> signal;

    void Start()
    {
        this.signal = new BubbleSignal<Camera>(this.transform);
    }

    void OnClick()
    {
        this.signal.DeepDispatch<string>(this.message);
    }
}
