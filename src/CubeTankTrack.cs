/*
 * Drives one tank track's wheel colliders. It smooths incoming motor and brake torque and applies
 * the same values to the center collider and every other collider, sets their friction from the
 * ground material, and derives load and speed ratios for callers. Awake caches the center
 * collider's transform, its suspension target position and the base top speed, and adds an input
 * component; level-ups rescale top speed from that base. RPM values come either from the colliders
 * (CalculatRPM) or from a travelled distance (CalculateVisualRPMRatio), and both write the fields
 * that the getters return.
 */
using System.Collections.Generic;
using UnityEngine;
using Svelto.DataStructures;

public sealed class CubeTankTrack : MonoBehaviour, ILevelUpReceiver, IDisableInMultiplayer
{
    #region INSPECTOR VARIABLES
    public int Level = 1;

    public float maxTorque = 100f;
    public float motorizedBrakeTorque = 50f;
    public float acceleration = 1f;
    public float maxRPM = 100f;

    public string audioEvent = StringResolver.ResolveString( 85313778 );
    public int distanceToCentreLine = 1;
    public float clutchTurnScalar;

    public WheelFriction friction;

    public WheelCollider centerCollider;
    public WheelCollider[] otherColliders;

    #endregion

    #region INTERNAL PROPERTIES

    internal Transform trackRoot;
    internal CubeInput trackInput;
    internal MachineSide side;

    #endregion

    #region PRIVATE VARIABLES
    /// <summary>
    /// Stays 1 when maxTorque is not positive, which avoids a division by zero in UpdateLoad.
    /// </summary>
    private float _maxTorqueInv = 1f;

    Queue<float> _torqueQueue = new Queue<float>();
    Queue<float> _brakeTorqueQueue = new Queue<float>();
    /// <summary>
    /// Reused as the out target for every ground-hit query.
    /// </summary>
    WheelHit _wheelHit = new WheelHit();

    #endregion

    #region PUBLIC VARIABLES

    public Vector3 wheelColliderAxis { get { return wheelColliderTransform.right; } }

    public Vector3 wheelColliderUp { get { return wheelColliderTransform.up; } }

    internal float GetCenterTargetPosition() { return _torqueCap; }
    internal float GetLoad() { return _performance; }
    internal float GetRpm() { return _rpm; }
    internal float GetNormalizedRpm() { return _torque; }
    internal float GetMaxNormalizedRpm() { return _visualRpm; }

    #endregion

    #region PRIVATE VARIABLES
    private Transform wheelColliderTransform;

    float _performance;

    float _rpm;
    float _visualRpm;

    float _torque;
    float _torqueCap;
    float _originalMaxRPM;
    #endregion

    #region ENUM_VALUES
    
    public enum MachineSide
    {
        center,
        right,
        left,
    }

    #endregion

    void OnValidate()
    {
        clutchTurnScalar = Mathf.Clamp( clutchTurnScalar, -1f, 1f );

        // Keeps maxRPM positive, since the ratio methods divide by it.
        if ( maxRPM <= 0 ) maxRPM = 1.0f;
    }

    void Awake()
    {
        trackRoot = transform;

        wheelColliderTransform = centerCollider.transform;

        _torqueCap = centerCollider.suspensionSpring.targetPosition;
        _originalMaxRPM = maxRPM;

        trackInput = gameObject.AddComponent<CubeInput>();

        if ( maxTorque > 0 )
            _maxTorqueInv = 1f / maxTorque;
    }

    public void LevelUp( OverclockerLevelData overclockerLevelData )
    {
        // Scaled from the value saved in Awake, so repeated level-ups do not compound.
        maxRPM = _originalMaxRPM * overclockerLevelData.caterpillarTrackTopSpeed;
    }

    public void UpdateLoad()
    {
        // Load is motor torque as a fraction of maxTorque: 50 out of 100 gives 0.5.
        _performance = Mathf.Abs( centerCollider.motorTorque ) * _maxTorqueInv;
    }

    public void UpdateFriction( float factor )
    {
        UpdateFriction( centerCollider, factor );

        for ( int i = 0; i < otherColliders.Length; i++ )
            UpdateFriction( otherColliders[i], factor );
    }

    void UpdateFriction( WheelCollider wc, float factor )
    {
        // Friction is left unchanged while the collider is off the ground.
        if ( wc.GetGroundHit( out _wheelHit ) && _wheelHit.collider != null )
        {
            // Used when the ground collider has no physics material.
            float materialFriction = 0.5f;

            if ( _wheelHit.collider.sharedMaterial != null )
                materialFriction = _wheelHit.collider.sharedMaterial.dynamicFriction;

            wc.forwardFriction = friction.GetForwardWheelFrictionCurve( materialFriction, factor );
            wc.sidewaysFriction = friction.GetSidewaysWheelFrictionCurve( materialFriction, factor );
        }
    }
    
    public void SetWheelColliderRotation( Vector3 axis )
    {
        // Rotates the transform so that its down direction points along axis.
        wheelColliderTransform.rotation = Quaternion.FromToRotation( -wheelColliderTransform.up, axis ) * wheelColliderTransform.rotation;
    }

    /// <summary>
    /// Sets the torque of wheel with averaging for smoothing.
    /// </summary>
    public void SetTorque( float injected_torque, float injected_brakeTorque )
    {
        AverageTorque( ref injected_torque, _torqueQueue );
        AverageTorque( ref injected_brakeTorque, _brakeTorqueQueue );

        centerCollider.motorTorque = injected_torque;
        centerCollider.brakeTorque = injected_brakeTorque;

        for ( int i = 0; i < otherColliders.Length; i++ )
        {
            WheelCollider otherCollider = otherColliders[i];

            otherCollider.motorTorque = injected_torque;
            otherCollider.brakeTorque = injected_brakeTorque;
        }
    }

    /// <summary>
    /// Moving average over the last 8 values: inputs 10, 20 and 30 give 20, and the ninth input
    /// pushes out the first. The new value is enqueued before the division, so Count is always at
    /// least 1.
    /// </summary>
    void AverageTorque( ref float injected_target, Queue<float> queue )
    {
        /*
         * Update torqueMemory with newest torque value.
         */

        queue.Enqueue( injected_target );

        while ( queue.Count > 8 )
            queue.Dequeue();

        /*
         * Calculate average torque.
         */

        injected_target = 0f;

        foreach ( float torque in queue )
            injected_target += torque;

        injected_target /= queue.Count;
    }

    public void CalculatRPM()
    {
        // Example: center 60 rpm, others 40 and 80, and maxRPM 100 give _rpm = 180 / 3 = 60 and
        // _torque 0.6. _visualRpm is 0.8, the highest of the other colliders only.
        _rpm = Mathf.Abs( centerCollider.rpm );

        _visualRpm = 0f;

        for ( int i = 0; i < otherColliders.Length; i++ )
        {
            float extra_rpm = Mathf.Abs( otherColliders[i].rpm );

            _rpm += extra_rpm;

            _visualRpm = Mathf.Max( extra_rpm, _visualRpm );
        }

        // Divides by the count of all colliders, including the center one.
        _rpm /= otherColliders.Length + 1;

        _torque = Mathf.Clamp01( _rpm / maxRPM );
        _visualRpm = Mathf.Clamp01( _visualRpm / maxRPM );
    }

    public void CalculateVisualRPMRatio( float circum )
    {
        // circum divided by the wheel circumference, times 60: radius 0.5 and circum 3.1416 give
        // 60, which with maxRPM 100 sets both ratios to 0.6.
        _rpm = (circum / (centerCollider.radius * Mathf.PI * 2)) * 60.0f;

        _torque = Mathf.Clamp01( _rpm / maxRPM );
        _visualRpm = _torque;
    }

    public void DrawDebug()
    {
        // Ray lengths show motor torque and rpm as fractions of their maxima; the small offsets
        // keep the rays side by side.
        Debug.DrawRay( trackRoot.position + ( Vector3.up * 0.2f ), Vector3.up * Mathf.Abs( centerCollider.motorTorque ) / maxTorque, Color.blue );
        Debug.DrawRay( trackRoot.position + ( Vector3.up * 0.2f ) + ( trackRoot.right * 0.02f ), Vector3.up * Mathf.Abs( centerCollider.rpm ) / maxRPM, Color.red );
        Debug.DrawRay( trackRoot.position + Vector3.up, trackRoot.right * 0.05f, Color.blue );

        if ( centerCollider.GetGroundHit( out _wheelHit ) )
        {
            Debug.DrawRay( centerCollider.transform.position, Vector3.up * Mathf.Abs( centerCollider.motorTorque ) * 0.01f, Color.cyan );
            Debug.DrawRay( centerCollider.transform.position + ( centerCollider.transform.forward * 0.01f ), Vector3.up * Mathf.Abs( centerCollider.brakeTorque ) * 0.01f, Color.magenta );
        }

        for ( int i = 0; i < otherColliders.Length; i++ )
        {
            if ( otherColliders[i].GetGroundHit( out _wheelHit ) )
            {
                Debug.DrawRay( otherColliders[i].transform.position, Vector3.up * Mathf.Abs( otherColliders[i].motorTorque ) * 0.01f, Color.cyan );
            }
        }
    }

}
