/*
 * The zoom of the minimap: while the full map is shown the minimap view is drawn fullMapZoom
 * times larger, otherwise at its own size; the zoom moves there at zoomSpeed a second.
 */
using System;
using Svelto.ES.Legacy;
using Svelto.Ticker;
using UnityEngine;

internal sealed class MinimapZoomEngine : IEngine, ITickable
{
    const float FullMapZoom = 2.5f;
    const float ZoomSpeed = 6f;

    MapModeController _mapMode;
    MinimapView _view;
    float _targetZoom = 1f;

    public Type[] AcceptedComponents()
    {
        return new Type[] { typeof(MapModeController), typeof(MinimapView) };
    }

    public void Add(IComponent component)
    {
        if (component is MapModeController)
        {
            _mapMode = component as MapModeController;
            _mapMode.OnSwitch += OnMapModeSwitched;
        }
        else if (component is MinimapView)
        {
            _view = component as MinimapView;
        }
    }

    public void Remove(IComponent component)
    {
        if (component == _mapMode)
        {
            _mapMode.OnSwitch -= OnMapModeSwitched;
            _mapMode = null;
        }
        else if (component == _view)
        {
            _view = null;
        }
    }

    public void Tick(float deltaSec)
    {
        if (_view != null && _view.GetZoom() != _targetZoom)
        {
            _view.SetZoom(Mathf.MoveTowards(_view.GetZoom(), _targetZoom, ZoomSpeed * deltaSec));
        }
    }

    void OnMapModeSwitched(MMode mode)
    {
        _targetZoom = mode == MMode.ShowMap ? FullMapZoom : 1f;
    }
}
