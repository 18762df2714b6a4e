/*
 * Moves a client's network rigidbodies along a predicted path built from the three newest states
 * in a shared history ring buffer. After each OnEnable, the first FixedTick resnaps the prediction
 * to the first body. Every FixedTick then pulls the latest states, restarting the interpolation
 * timer when a new state arrives, predicts motion and writes it into every body. PredictMotion
 * keeps two tracks: a raw one stepped from the last received state, and a smoothed one that
 * follows its own path and is pulled a fraction toward the raw one each step. Only the smoothed
 * track reaches the bodies, and both are bent around geometry by a raycast.
 */
using System.Collections.Generic;
using Svelto.DataStructures;
using UnityEngine;

internal sealed class ClientPredictor : IMachineUpdater {
    private ICommandFactory                   _commandFactory;
    private PlayerHistoryBuffer<CubeList>     _mapSimulationStates;
    private List<BodyPart>                    networkRigidBodies;
    private WeaponRaycast                     _weaponRaycastScript;
    /// <summary>
    /// Running total of the delta times passed to Tick, returned by GetCurrentTime.
    /// </summary>
    private float                             _timeSinceFixedUpdateStarted;
    private CubeList                          _mostRecentState;
    private int                               ourId;
    private float                             _timer;
    private CubeList[]                        _newestStates     = new CubeList[3];
    /// <summary>
    /// Timestamp gap between the two newest states, used to scale projected motion and aim
    /// progress; floored at 0.0001 once computed.
    /// </summary>
    private float                             _timeBetweenTicks = 0.2f;
    private float                             _interpProgress   = 1f;

    /// <summary>
    /// SetPing scales ping by _pingMultiplier; _pingThreshold is the aim blend progress reached
    /// when the timer equals one tick gap.
    /// </summary>
    private float _pingMultiplier = 2;
    private float _pingThreshold  = .49f;

    //Cache ray for no gc.
    private Ray _ray;

    /// <summary>
    /// TryResendInputs counts tryResendInputsTimer down from this interval and sends a ping command
    /// each time it reaches zero.
    /// </summary>
    private float _resendInputsInterval = 10f;
    private float tryResendInputsTimer  = 10f;
    /// <summary>
    /// Share of the gap the smoothed track closes toward the raw prediction each step: a 1 unit gap
    /// shrinks to 0.9.
    /// </summary>
    public float  smoothingFactor       = .1f;
    private float _practicallyInterpolProgress = 1f;

    /// <summary>
    /// _oldInterpolatedPos and _previousStateRot hold the base pose of the latest received state,
    /// _interpolated* the raw prediction, and _practicallyInterpol* the smoothed pose ApplyToBodies
    /// writes; positions are center-of-mass positions.
    /// </summary>
    private Vector3    _oldInterpolatedPos    = Vector3.zero;
    private Vector3    _interpolatedPos       = Vector3.zero;
    private Vector3    _practicallyInterpolPos = Vector3.zero;
    private Quaternion _previousStateRot      = Quaternion.identity;
    private Quaternion _interpolatedRot       = Quaternion.identity;
    private Quaternion _practicallyInterpolRot = Quaternion.identity;

    /// <summary>
    /// Half the craft's bounding-box height, used to lengthen the collision ray and to keep a
    /// redirected target that far off a hit surface.
    /// </summary>
    float _raycastOffset;

    public ClientPredictor(int pOurId, PlayerHistoryBuffer<CubeList> pMapSimulationStates, List<BodyPart> pNetworkRigidBodies, WeaponRaycast weaponRaycastScript, IServerTimeClient serverTimeClient, ICommandFactory commandFactory, FasterList<CubeData> damageables) {
        ourId                 = pOurId;
        _commandFactory       = commandFactory;
        _mapSimulationStates  = pMapSimulationStates;
        networkRigidBodies    = pNetworkRigidBodies;
        _weaponRaycastScript  = weaponRaycastScript;

        Vector3[] craftSizes    = VoxelMath.GetBoundingBox(damageables, TargetType.Player);
        // For a box spanning y 0 to 3, the offset is 1.5.
        _raycastOffset = (craftSizes[1].y - craftSizes[0].y) * .5f;

        // Seeds every track from the first body, so the list needs at least one entry.
        ResetPredictionState(pNetworkRigidBodies[0].rigidBody.centerOfMass, pNetworkRigidBodies[0].rigidBody.position, networkRigidBodies[0].rigidBody.rotation);
        _timeSinceFixedUpdateStarted = 0;
    }

    public void SetPing(float ourPing) {
        // Ping 0.3 gives 0.6; ping 0.7 gives 1.4, clamped to 1.
        _interpProgress = ourPing * _pingMultiplier;

        if (_interpProgress > 1) {
            _interpProgress = 1;
        }
    }

    public float GetCurrentTime() {
        return _timeSinceFixedUpdateStarted;
    }

    public void ResetPredictionState(Vector3 centerOfMass, Vector3 pos, Quaternion rot) {
        // Converts the pivot position to the world center of mass, which ApplyToBodies converts
        // back.
        var movedPosToCoMPos = pos + rot * centerOfMass;
        _oldInterpolatedPos = movedPosToCoMPos;
        _interpolatedPos    = movedPosToCoMPos;
        _practicallyInterpolPos = movedPosToCoMPos;

        _previousStateRot   = rot;
        _interpolatedRot    = rot;
        _practicallyInterpolRot = rot;

        // Clearing the flag means FixedTick resnaps from the body only on the first step after
        // OnEnable sets it again.
        _initialized = false;
    }

    private bool  _initialized;

    public void OnEnable() {
        _initialized = true;
    }

    public void Tick(float deltaTime) {
        _timeSinceFixedUpdateStarted += deltaTime;
    }

    void TryResendInputs(float deltaTime) {
        tryResendInputsTimer -= deltaTime;
        if (tryResendInputsTimer <= 0)
        {
            tryResendInputsTimer = _resendInputsInterval;
            SendInputCommand command = _commandFactory.Build<SendInputCommand>();
            command.Inject(new PingCommandData(Time.time, ourId));
            command.Execute();
        }
    }

    public void OnDisabled() {
    }

    public void FixedTick(float deltaTime) {
        if (_initialized) {
            ResetPredictionState(networkRigidBodies[0].rigidBody.centerOfMass, networkRigidBodies[0].rigidBody.position, networkRigidBodies[0].rigidBody.rotation);
        }

        // Must run before PredictMotion, which reads _newestStates and the base pose this call may
        // reset.
        UpdateNewestValues(deltaTime, ref _newestStates);

        //Interpolate between updates
        //Get a projected update on the future position and rotation using only the very two latest updates
        PredictMotion(deltaTime);

        //Apply movement and rotation to rigidbodies
        ApplyToBodies(deltaTime);
    }

    Vector3 GetProjectedPoint(CubeList[] states, float deltaTime) {
        // Oldest state first so timestamps rise; the spline is evaluated deltaTime past the newest
        // state.
        Vector3[] points     = new Vector3[] { states[2].points[0].position, states[1].points[0].position, states[0].points[0].position };
        float[]   timeStamps = new float[] { states[2].timeStamp, states[1].timeStamp, states[0].timeStamp };
        return SplineInterpolator.InterpolationPointHermite(timeStamps, points, states[0].timeStamp + deltaTime);
    }

    public void PredictMotion(float deltaTime) {
        if (_mapSimulationStates == null || networkRigidBodies == null) {
            return;
        }
        // If any of the three frames has a negative timestamp, the tracks keep their last values.
        if (_newestStates[0].timeStamp < 0 || _newestStates[1].timeStamp < 0 || _newestStates[2].timeStamp < 0) {
            return;
        }

        // Displacement to the projected point divided by the tick gap: 0.1 units ahead with a 0.2
        // s gap gives 0.5 units per second.
        Vector3 projectedPoint = (GetProjectedPoint(_newestStates, deltaTime) - _newestStates[0].points[0].position) / _timeBetweenTicks;

        var velocity = projectedPoint;

        velocity = DoPredictiveMovement(_oldInterpolatedPos, _previousStateRot, projectedPoint);
        // _oldInterpolatedPos changes only when a state arrives or on resnap, so the raw track
        // stays one step from that base instead of accumulating.
        _interpolatedPos = _oldInterpolatedPos + deltaTime * velocity;
        // Angular velocity in radians per second is turned into this step's Euler degrees and
        // applied in world space before the base rotation.
        _interpolatedRot = Quaternion.Euler(_newestStates[0].points[0].angularVelocity * Mathf.Rad2Deg * deltaTime) * _previousStateRot;


        // The smoothed track gets its own collision-checked velocity from its own pose.
        velocity          = DoPredictiveMovement(_practicallyInterpolPos, _practicallyInterpolRot, projectedPoint);
        _practicallyInterpolPos = _practicallyInterpolPos + deltaTime * velocity;
        _practicallyInterpolRot = Quaternion.Euler(_newestStates[0].points[0].angularVelocity * Mathf.Rad2Deg * deltaTime) * _practicallyInterpolRot;

        // Eases out jumps when a new state rebases the raw track.
        _practicallyInterpolPos = Vector3.Lerp(_practicallyInterpolPos, _interpolatedPos, smoothingFactor);
        _practicallyInterpolRot = Quaternion.Slerp(_practicallyInterpolRot, _interpolatedRot, smoothingFactor);
    }

    private Vector3 Lerp(Vector3 current, Vector3 target, float percent) {
        // Unclamped: current 0, target 10, percent 0.25 give 2.5; percents above 1 overshoot.
        return (target - current) * percent + current;
    }

    public void ApplyToBodies(float fixedDeltaTime) {
        var i = 0;
        foreach (var nrb in networkRigidBodies) {
            if (nrb.rigidBody == null)
            {
                continue;
            }

            try
            {
                // Subtracting the rotated center of mass turns the smoothed position back into a
                // pivot position, so the center of mass lands on the prediction.
                nrb.rigidBody.position = _practicallyInterpolPos - _practicallyInterpolRot * nrb.rigidBody.centerOfMass;
                nrb.rigidBody.rotation = _practicallyInterpolRot;
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            
            i++;
        }

        if (_weaponRaycastScript != null && _newestStates[0] != null && _newestStates[0].aimPoint != null) {
            // 0.1 s into a 0.2 s gap gives progress 0.245 toward the newest aim point.
            _weaponRaycastScript.aimPoint = Vector3.Lerp(_weaponRaycastScript.aimPoint, _newestStates[0].aimPoint.aimPoint, _practicallyInterpolProgress);
        }
    }

    void UpdateNewestValues(float deltaTime, ref CubeList[] newlatestStates) {
        // Newest States[0] is always the most current value we've been sent, while newest[2] is the oldest.
        var mapSimStatesCurrentCount = _mapSimulationStates.GetLastIndex();
        // Adding the capacity before the modulo wraps negative indexes: capacity 8 and last index
        // 1 give frames 7 and 0.
        newlatestStates[2] = _mapSimulationStates.GetFrame((mapSimStatesCurrentCount - 2 + _mapSimulationStates.GetCapacity()) % _mapSimulationStates.GetCapacity());
        newlatestStates[1] = _mapSimulationStates.GetFrame((mapSimStatesCurrentCount - 1 + _mapSimulationStates.GetCapacity()) % _mapSimulationStates.GetCapacity());
        newlatestStates[0] = _mapSimulationStates.GetFrame(mapSimStatesCurrentCount);

        //Every time we get a new update we must restart lerping.
        if (newlatestStates[0] != _mostRecentState) {
            // Timestamps 1.2 and 1.0 give 0.2; equal timestamps would give 0, so the floor avoids
            // dividing by zero later.
            _timeBetweenTicks = (newlatestStates[0].timeStamp - newlatestStates[1].timeStamp);
            if (_timeBetweenTicks <= 0.0001f)
            {
                _timeBetweenTicks = 0.0001f;
            }
            _timer                  = 0;
            _mostRecentState        = newlatestStates[0];
            _oldInterpolatedPos     = newlatestStates[0].points[0].position;
            _previousStateRot       = newlatestStates[0].points[0].rotation;
        } else {
            _timer += deltaTime;
        }
        _practicallyInterpolProgress = _pingThreshold * _timer / _timeBetweenTicks;
    }

    Vector3 DoPredictiveMovement(Vector3 currentPos, Quaternion currentRot, Vector3 velocity) {
        RaycastHit hit;
        // The ray points along the velocity lengthened by _raycastOffset, but the cast distance is
        // only the velocity's magnitude.
        _ray = new Ray(currentPos, (velocity + velocity.normalized * _raycastOffset));
        var hitSomething = Physics.Raycast(_ray, out hit, velocity.magnitude, Layers.CollisionMask02);
        if (hitSomething)
        {
            // On a hit, aims at a point _raycastOffset off the surface along its normal, keeping
            // the original speed.
            var attemptedPosition = (hit.point + hit.normal * _raycastOffset) - currentPos;
            attemptedPosition = attemptedPosition.normalized * velocity.magnitude;
            return attemptedPosition;
        }
        return velocity;
    }

    void NormalizeQuaternion(ref Quaternion quat) {
        float quatSqrMagnitude = 0;
        for (int i = 0; i < 4; i++) {
            quatSqrMagnitude += quat[i] * quat[i];
        }

        // Divides all four components by the length to reach unit length; expects a non-zero
        // quaternion.
        float inverseSqrtQuatMagnitude = 1 / Mathf.Sqrt(quatSqrMagnitude);
        for (int i = 0; i < 4; i++) {
            quat[i] *= inverseSqrtQuatMagnitude;
        }
    }
}
