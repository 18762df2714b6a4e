/*
 * The body of a computer-controlled machine: the controls its parts read (added to the machine),
 * its size taken from its colliders, and the steering its mind gives it. Each tick it turns the
 * machine by the steering's sideways part at up to maxTurningSpeed degrees a second and pushes it
 * forward or back by the steering's forward part up to maxSpeed; a kinematic body is moved by its
 * kinematic controller instead.
 */
using Svelto.DataStructures;
using UnityEngine;

internal sealed class AIAgentBody : IPathFollowerBody
{
    const float Acceleration = 10f;

    readonly Transform _transform;
    readonly Rigidbody _body;
    readonly AIInputWrapper _input;
    readonly float _maxSpeed;
    readonly float _maxTurningSpeed;
    readonly Vector3 _extents;
    Vector3 _steering;

    public AIAgentBody(GameObject machine, CubeData aiData, FasterList<Transform> weaponBarrels, float maxSpeed, float maxTurningSpeed)
    {
        _transform = machine.transform;
        _body = machine.GetComponentInChildren<Rigidbody>();
        _input = machine.GetComponent<AIInputWrapper>() ?? machine.AddComponent<AIInputWrapper>();
        _maxSpeed = maxSpeed;
        _maxTurningSpeed = maxTurningSpeed;

        Collider[] colliders = machine.GetComponentsInChildren<Collider>();
        if (colliders.Length > 0)
        {
            Bounds bounds = colliders[0].bounds;
            for (int i = 1; i < colliders.Length; i++)
            {
                bounds.Encapsulate(colliders[i].bounds);
            }
            _extents = bounds.extents;
        }
        else
        {
            _extents = Vector3.one * 0.5f;
        }
    }

    public AIInputWrapper GetInputWrapper()
    {
        return _input;
    }

    public float GetRadius()
    {
        return new Vector2(_extents.x, _extents.z).magnitude;
    }

    public float GetSpeed()
    {
        return _body != null ? _body.velocity.magnitude : 0f;
    }

    public Vector3 GetExtents()
    {
        return _extents;
    }

    public void Move(Vector3 steering)
    {
        _steering = steering;
        _input.horizontalAxis = Mathf.Clamp(steering.x, -1f, 1f);
        _input.forwardAxis = Mathf.Clamp(steering.z, -1f, 1f);
    }

    public void Tick(float deltaSec)
    {
        if (_body == null || _body.isKinematic)
        {
            return;
        }
        float turn = Mathf.Clamp(_steering.x, -1f, 1f) * _maxTurningSpeed * deltaSec;
        _body.MoveRotation(_body.rotation * Quaternion.Euler(0f, turn, 0f));
        float forward = Mathf.Clamp(_steering.z, -1f, 1f);
        float speed = Vector3.Dot(_body.velocity, _transform.forward);
        if (forward != 0f && Mathf.Abs(speed) < _maxSpeed)
        {
            _body.AddForce(_transform.forward * forward * Acceleration, ForceMode.Acceleration);
        }
    }
}
