/* Stand-in for the engine's Standard Assets image effect BloomAndLensFlares and its HDRBloomMode: plain, keeps its HDR mode. */
using UnityEngine;

public enum HDRBloomMode
{
    Auto = 0,
    On = 1,
    Off = 2
}

public class BloomAndLensFlares : MonoBehaviour
{
    public HDRBloomMode hdr = HDRBloomMode.Auto;
}
