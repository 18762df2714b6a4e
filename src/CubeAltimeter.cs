/*
 * An altimeter part: shows the height its machine's altitude tracker reports by filling its
 * gauge, empty on the ground and full at maxHeight.
 */
using UnityEngine;

public sealed class CubeAltimeter : MonoBehaviour
{
    public UISprite fill;
    public float maxHeight = 100f;

    internal void SetFillUpdateDelegate(AltitudeTracker tracker)
    {
        tracker.Subscribe(OnHeightChanged, OnActiveChanged);
    }

    void OnHeightChanged(float height)
    {
        if (fill != null)
        {
            fill.fillAmount = Mathf.Clamp01(height / maxHeight);
        }
    }

    void OnActiveChanged(bool active)
    {
    }
}
