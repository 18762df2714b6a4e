/*
 * Moves a value toward a target each frame at a speed proportional to the remaining distance. The
 * speed is capped by a limit and eased from the previous velocity. Smooth reports true once the
 * value is slow and steady.
 */
using System;
using UnityEngine;

internal sealed class ValueSmoother
{
    private float _maxRate;
    private float _speedLimit;
    private float _velocity;

    public ValueSmoother(float maxRate, float speedLimit)
    {
        _maxRate = maxRate;
        _speedLimit = speedLimit;
    }

    public void SetSpeedLimit(float speedLimit)
    {
        _speedLimit = speedLimit;
    }

    public void ResetVelocity()
    {
        _velocity = 0f;
    }

    public bool Smooth(float deltaTime, float current, float target, out float result)
    {
        bool hasSettled = false;
        float distance = current - target;
        // Example: deltaTime 0.02 allows a rate of 50, capped by _maxRate 10, so a distance of 2
        // gives velocity -20.
        float rate = Math.Min(1f / deltaTime, _maxRate);
        float velocity = -distance * rate;
        
        if (Math.Abs(velocity) > _speedLimit)
        {
            // Over the limit, the velocity is clamped to the limit with its sign kept, then
            // reached by accelerating from the stored velocity.
            velocity = _speedLimit * Math.Abs(velocity) / velocity;
            float acceleration = -(_velocity - velocity) * rate;
            velocity = acceleration * deltaTime + _velocity;
        }
        else if (Math.Abs(velocity) < 0.25 * _speedLimit && Mathf.Abs(velocity - _velocity) / deltaTime < 0.18f)
        {
            hasSettled = true;
        }
        
        result = current + velocity * deltaTime;
        _velocity = velocity;
        return hasSettled;
    }
}
