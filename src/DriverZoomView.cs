/*
 * The weapon view of one machine's driver: holding the zoom control zooms the view to ZoomScale,
 * which hides the machine's weapons from the driver's view; letting go shows them again. Each
 * change is reported with the view's scale. (The machine and the vibration setting come with
 * it; there is no gamepad to shake.)
 */
using System;
using UnityEngine;

internal sealed class DriverZoomView
{
    const float ZoomScale = 0.5f;

    readonly Action<HitFlag, float> _viewChanged;
    float _scale = 1f;
    bool _zoomed;

    public DriverZoomView(GameObject avatar, Action<HitFlag, float> viewChanged, bool vibrationEnabled)
    {
        _viewChanged = viewChanged;
    }

    /// <summary>
    /// The view's scale: 1, or ZoomScale while zoomed.
    /// </summary>
    public float GetScale()
    {
        return _scale;
    }

    /// <summary>
    /// The driver leaves: a zoomed view goes back to normal.
    /// </summary>
    public void ResetZoom()
    {
        if (_zoomed)
        {
            SetZoomed(false);
        }
    }

    /// <summary>
    /// Takes the driver's input of this frame.
    /// </summary>
    public void HandleInput(InputCharacterData data)
    {
        bool zoom = data[CharacterInputAxis.ZOOM_IN_OUT] > 0f;
        if (zoom != _zoomed)
        {
            SetZoomed(zoom);
        }
    }

    void SetZoomed(bool zoomed)
    {
        _zoomed = zoomed;
        _scale = zoomed ? ZoomScale : 1f;
        _viewChanged(zoomed ? HitFlag.Hidden : HitFlag.None, _scale);
    }
}
