/* Stand-in for the UWebKit web view component: plain, it keeps the URL it is given and renders nothing. */
using UnityEngine;

public class UWKWebView : MonoBehaviour
{
    public string URL;
}
