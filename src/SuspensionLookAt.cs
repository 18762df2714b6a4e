/*
 * A suspension arm of a wheel's model: after each frame it points at its target, keeping its up
 * axis on the wheel base's up; a lower arm points from below, so it keeps the base's down instead.
 */
using UnityEngine;

public sealed class SuspensionLookAt : MonoBehaviour
{
    Transform _target;
    Transform _baseRotation;
    bool _lowerArm;

    public void InitialiseLook(Transform target, Transform baseRotation, bool lowerArm)
    {
        _target = target;
        _baseRotation = baseRotation;
        _lowerArm = lowerArm;
    }

    void LateUpdate()
    {
        if (_target == null)
        {
            return;
        }
        Vector3 direction = _target.position - transform.position;
        if (direction.sqrMagnitude < 1E-08f)
        {
            return;
        }
        Vector3 up = _baseRotation != null ? _baseRotation.up : Vector3.up;
        transform.rotation = Quaternion.LookRotation(direction, _lowerArm ? -up : up);
    }
}
