/* Stand-in for NGUI's UIAnchor: keeps the camera the object is anchored to; nothing is moved. */
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}
