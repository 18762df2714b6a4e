/*
 * Reports a rigidbody's height, the world centre of mass Y minus an offset, to subscribed
 * listeners, and tells them when its GameObject becomes active or inactive in the hierarchy.
 * Initialize attaches the tracker to every CubeAltimeter under the body, sends one height report
 * and registers with the ticker. When no altimeter is found it does none of this, and Tick does
 * nothing.
 */
using System;

using UnityEngine;

using Svelto.Ticker;

class AltitudeTracker : ITickable
{
    /// <summary>
    /// With 1, the counter must go above 1, so the height is sent every second tick.
    /// </summary>
    const int IDS_PER_TICK = 1;

    Rigidbody _attachedRigidbody;
    GameObject _rigidbodyGameObject;

    int _index;
    bool _wasActive;
    float _offset;

    /// <summary>
    /// Both events start with a no-op handler, so they can be invoked even when nobody has
    /// subscribed.
    /// </summary>
    event Action<float> _verticalPositionChangedAction = emptyVerticalPositionChangedAction;
    event Action<bool> _activeStateChangedAction = emptyActiveStateChangedAction;

    static Action<float> emptyVerticalPositionChangedAction = e => { };
    static Action<bool> emptyActiveStateChangedAction = e => { };

    protected virtual int GetTickInterval()
    {
        return IDS_PER_TICK;
    }

    public virtual void Initialize(
        Rigidbody aAttachedRigidbody,
        float aOffset,
        ITicker aTicker)
    {
        CubeAltimeter[] indicators = aAttachedRigidbody.GetComponentsInChildren<CubeAltimeter>();

        if (indicators.Length == 0) return;

        for (int i = 0; i < indicators.Length; ++i)
            indicators[i].SetFillUpdateDelegate(this);

        _attachedRigidbody = aAttachedRigidbody;
        _rigidbodyGameObject = _attachedRigidbody.gameObject;
        _offset = aOffset;
        SetVerticalPosition();
        aTicker.Add(this);
    }

    public void Subscribe(
        Action<float> aVerticalPositionChangedAction,
        Action<bool> aActiveStateChangedAction)
    {
        _verticalPositionChangedAction += aVerticalPositionChangedAction;
        _activeStateChangedAction += aActiveStateChangedAction;

        //Invoke the state changed listeners immediately upon added
        aActiveStateChangedAction(_wasActive);
    }

    public void Unsubscribe(
        Action<float> aVerticalPositionChangedAction,
        Action<bool> aActiveStateChangedAction)
    {
        _verticalPositionChangedAction -= aVerticalPositionChangedAction;
        _activeStateChangedAction -= aActiveStateChangedAction;
    }

    public void Tick(float deltaTime)
    {
        if (_attachedRigidbody != null)
        {
            // The active flag changes only when the hierarchy state differs from the last one
            // seen, so listeners hear only real transitions.
            if (_rigidbodyGameObject.activeInHierarchy != _wasActive)
            {
                _wasActive = _rigidbodyGameObject.activeInHierarchy;
                _activeStateChangedAction(_wasActive);
            }

            // Heights are sent only while the object is active; inactive ticks do not advance the
            // counter.
            if (_wasActive)
            {
                // Example: _index goes from 0 to 1 with no send, then to 2, which is over 1, so it
                // sends and resets to 0.
                if (++_index > GetTickInterval())
                {
                    SetVerticalPosition();
                    _index = 0;
                }
            }
        }
    }

    void SetVerticalPosition()
    {
        float verticalPos = _attachedRigidbody.worldCenterOfMass.y - _offset;

        _verticalPositionChangedAction(verticalPos);
    }
}
