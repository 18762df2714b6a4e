/*
 * Hands the rail guns' aim markers (shown where the target is seen, where it is locked, and
 * otherwise), the distance over which a marker fades and its offset from the aim point to the
 * injected AimPointTracker once, at Start.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class RailGunMarkerData : MonoBehaviour
{
    public GameObject visibleMarker;
    public GameObject lockedMarker;
    public GameObject defaultMarker;
    public float fadeDistance = 1f;
    public Vector3 aimOffset;

    [Inject]
    internal AimPointTracker Tracker { private get; set; }

    private void Start()
    {
        Tracker.Initialize(visibleMarker, lockedMarker, defaultMarker, fadeDistance, aimOffset);
    }
}
