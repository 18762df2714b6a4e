/*
 * The crosshair's settings as set on the HUD: how long the crosshair shows a hit, how far its
 * parts spread at the lowest accuracy, its normal and hit colours, and the nano beam's crosshair.
 */
using UnityEngine;

public sealed class CrosshairWidget : MonoBehaviour
{
    public float HitColourDuration = 0.2f;
    public float OffsetAtMinAccuracy = 60f;
    public Color defaultColour = Color.white;
    public Color hitColour = new Color(254f / 255f, 160f / 255f, 0f);
    public NanoBeamCrosshairInfo NanoBeamCrosshair;
}
