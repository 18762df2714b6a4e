/*
 * Shakes the camera it sits on: StartShake moves the camera about its resting place by up to the
 * given magnitude, less and less over the given time, and then puts it back. A stronger shake
 * started meanwhile takes over.
 */
using UnityEngine;

public sealed class CameraShake : MonoBehaviour
{
    float _duration;
    float _magnitude;
    float _remaining;
    Vector3 _offset;

    public void StartShake(float duration, float magnitude)
    {
        float current = _remaining > 0f && _duration > 0f ? _magnitude * _remaining / _duration : 0f;
        if (duration <= 0f || magnitude < current)
        {
            return;
        }
        _duration = duration;
        _magnitude = magnitude;
        _remaining = duration;
    }

    private void LateUpdate()
    {
        transform.localPosition -= _offset;
        _offset = Vector3.zero;
        if (_remaining <= 0f)
        {
            return;
        }
        _remaining -= Time.deltaTime;
        if (_remaining > 0f)
        {
            _offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * (_magnitude * _remaining / _duration);
            transform.localPosition += _offset;
        }
    }
}
