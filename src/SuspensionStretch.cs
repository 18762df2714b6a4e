/*
 * A stretching suspension part of a wheel's model: after each frame it scales along its forward
 * axis so that it reaches from where it sits to its target, as far as it did at the start.
 */
using UnityEngine;

public sealed class SuspensionStretch : MonoBehaviour
{
    Transform _target;
    float _restLength;
    Vector3 _restScale;

    public void InitialiseStretch(Transform target)
    {
        _target = target;
        _restScale = transform.localScale;
        _restLength = target != null ? Vector3.Distance(transform.position, target.position) : 0f;
    }

    void LateUpdate()
    {
        if (_target == null || _restLength <= 0f)
        {
            return;
        }
        Vector3 scale = _restScale;
        scale.z = _restScale.z * Vector3.Distance(transform.position, _target.position) / _restLength;
        transform.localScale = scale;
    }
}
