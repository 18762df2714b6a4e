/*
 * The ping icons of the minimap: each ping indicator built for a map ping is put on the minimap
 * view, keeping its place there, and removed after iconSeconds.
 */
using System;
using System.Collections.Generic;
using Svelto.ES.Legacy;
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class MinimapIconEngine : IEngine, ITickable, ComponentBase2
{
    const float IconSeconds = 5f;

    readonly Dictionary<GameObject, float> _icons = new Dictionary<GameObject, float>();
    readonly List<GameObject> _expired = new List<GameObject>();
    MinimapView _view;

    [Inject]
    internal PingMarkerNotifier PingIndicators { private get; set; }

    public void OnDependenciesInjected()
    {
        PingIndicators.AddListener(OnPingIndicator);
    }

    public Type[] AcceptedComponents()
    {
        return new Type[] { typeof(MinimapView) };
    }

    public void Add(IComponent component)
    {
        _view = component as MinimapView;
    }

    public void Remove(IComponent component)
    {
        if (component == _view)
        {
            _view = null;
        }
    }

    public void Tick(float deltaSec)
    {
        foreach (KeyValuePair<GameObject, float> icon in _icons)
        {
            if (Time.time - icon.Value >= IconSeconds)
            {
                _expired.Add(icon.Key);
            }
        }
        for (int i = 0; i < _expired.Count; i++)
        {
            _icons.Remove(_expired[i]);
            UnityEngine.Object.Destroy(_expired[i]);
        }
        _expired.Clear();
    }

    void OnPingIndicator(GameObject indicator)
    {
        if (_view != null)
        {
            Vector3 localPosition = indicator.transform.localPosition;
            indicator.transform.parent = _view.markerRoot != null ? _view.markerRoot : _view.transform;
            indicator.transform.localPosition = localPosition;
        }
        _icons[indicator] = Time.time;
    }
}
