/*
 * Reports a rigidbody's speed, averaged over the last GetSampleCount() samples taken every
 * GetSampleInterval() ticks, to subscribed listeners, and tells them when its GameObject becomes
 * active or inactive in the hierarchy. The speed is measured from how far the body moved, so it
 * also holds for bodies moved by the network. Initialize attaches the monitor to every
 * CubeSpeedometer under the body and registers with the ticker; without one it does neither.
 */
using System;
using System.Collections.Generic;
using Svelto.Ticker;
using UnityEngine;

internal abstract class SpeedMonitor : ITickable
{
    readonly Queue<float> _samples = new Queue<float>();
    Rigidbody _body;
    GameObject _bodyGameObject;
    Vector3 _lastPosition;
    float _elapsed;
    int _index;
    bool _wasActive;

    Action<float> _speedChanged = delegate { };
    Action<bool> _activeStateChanged = delegate { };

    protected abstract int GetSampleCount();

    protected abstract int GetSampleInterval();

    public void Initialize(Rigidbody body, ITicker ticker)
    {
        CubeSpeedometer[] speedometers = body.GetComponentsInChildren<CubeSpeedometer>();
        if (speedometers.Length == 0)
        {
            return;
        }
        _body = body;
        _bodyGameObject = body.gameObject;
        _lastPosition = body.position;
        for (int i = 0; i < speedometers.Length; i++)
        {
            speedometers[i].SetFillUpdateDelegate(this);
        }
        ticker.Add(this);
    }

    public void Subscribe(Action<float> speedChanged, Action<bool> activeStateChanged)
    {
        _speedChanged += speedChanged;
        _activeStateChanged += activeStateChanged;
        activeStateChanged(_wasActive);
    }

    public void Unsubscribe(Action<float> speedChanged, Action<bool> activeStateChanged)
    {
        _speedChanged -= speedChanged;
        _activeStateChanged -= activeStateChanged;
    }

    public void Tick(float deltaSec)
    {
        if (_body == null)
        {
            return;
        }
        if (_bodyGameObject.activeInHierarchy != _wasActive)
        {
            _wasActive = _bodyGameObject.activeInHierarchy;
            _lastPosition = _body.position;
            _elapsed = 0f;
            _activeStateChanged(_wasActive);
        }
        if (!_wasActive)
        {
            return;
        }
        _elapsed += deltaSec;
        if (++_index < GetSampleInterval() || _elapsed <= 0f)
        {
            return;
        }
        _index = 0;
        Vector3 position = _body.position;
        _samples.Enqueue((position - _lastPosition).magnitude / _elapsed);
        _lastPosition = position;
        _elapsed = 0f;
        while (_samples.Count > GetSampleCount())
        {
            _samples.Dequeue();
        }
        float sum = 0f;
        foreach (float sample in _samples)
        {
            sum += sample;
        }
        _speedChanged(sum / _samples.Count);
    }
}
