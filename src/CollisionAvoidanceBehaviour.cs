/*
 * Keeps a computer-controlled machine off obstacles: a ray from its front reaching lookAhead
 * times its radius finds what is ahead; on a hit the machine turns away from the side of the hit,
 * slowing to half throttle, and keeps turning for holdSeconds after the way is clear.
 */
using UnityEngine;

internal sealed class CollisionAvoidanceBehaviour
{
    const float LookAhead = 3f;
    const float HoldSeconds = 0.5f;

    readonly Transform _transform;
    readonly float _radius;
    readonly Vector3 _extents;
    Vector3 _avoidance;
    float _holdTimer;

    public CollisionAvoidanceBehaviour(Transform transform, float radius, Vector3 extents)
    {
        _transform = transform;
        _radius = radius;
        _extents = extents;
    }

    public bool DoWeAvoidCollision(out Vector3 steering, out Vector3 avoidance)
    {
        Vector3 origin = _transform.position + _transform.forward * _radius + Vector3.up * _extents.y;
        RaycastHit hit;
        if (Physics.Raycast(origin, _transform.forward, out hit, _radius * LookAhead, Layers.CollisionMask02))
        {
            float side = Vector3.Dot(hit.point - _transform.position, _transform.right) > 0f ? -1f : 1f;
            _avoidance = new Vector3(side, 0f, 0f);
            _holdTimer = HoldSeconds;
        }
        avoidance = _avoidance;
        if (_holdTimer > 0f)
        {
            steering = new Vector3(_avoidance.x, 0f, 0.5f);
            return true;
        }
        steering = Vector3.zero;
        return false;
    }

    public void Tick(float deltaSec)
    {
        if (_holdTimer > 0f)
        {
            _holdTimer -= deltaSec;
            if (_holdTimer <= 0f)
            {
                _avoidance = Vector3.zero;
            }
        }
    }
}
