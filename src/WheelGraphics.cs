/*
 * The moving parts of a wheel's model, set on the wheel's prefab, and how fast the wheel turns.
 */
using UnityEngine;

public sealed class WheelGraphics : MonoBehaviour
{
    public Transform wheelToRotate;
    public Transform wheelVerticlePosition;
    public Transform lowerSuspensionArmLook;
    public Transform lowerSuspensionStretchTarget;
    public Transform upperSuspensionArmLook;
    public Transform upperSuspensionArmWheelSide;
    public Transform steeringNode;
    public Transform baseRotation;

    WheelCollider _collider;

    /// <summary>
    /// The turns a minute of the wheel's collider, or 0 for a wheel without one.
    /// </summary>
    public float rpm
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponentInChildren<WheelCollider>();
            }
            return _collider != null ? _collider.rpm : 0f;
        }
    }
}
