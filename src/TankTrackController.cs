/*
 * Drives the track wheels of a tank-style machine. Initialize collects a rigidbody's CubeTankTrack
 * children, sorts them into left and right and registers with the ticker. Tick copies the control
 * axes, unless an alignment rectifier has paused that, and updates track audio. PhysicsTick uses
 * those copied axes to track active wheels, refresh averaged wheel settings after a delay, ramp a
 * throttle, set each wheel's torque by side and steering, and update one wheel's friction in turn.
 */
using System.Collections.Generic;
using Svelto.ES.Legacy;
using Svelto.Ticker;
using UnityEngine;

/// <summary>
/// Encapsulates all operations done on the track and it's state.
/// </summary>
sealed class TankTrackController : CubeHoverBladeBase, IComponent, IPhysicallyTickable, ITickable
{
    /// <summary>
    /// Active wheels: a wheel whose GameObject turns inactive moves to _disabledTrackWheels and
    /// returns once reactivated, while a destroyed one is dropped.
    /// </summary>
    private List<CubeTankTrack> _trackWheels = new List<CubeTankTrack>();
    private List<CubeTankTrack> _disabledTrackWheels = new List<CubeTankTrack>();

    public static InterpollationCurve TurnCurve = InterpollationCurve.InverseSquare;

    public static InterpollationCurve SpeedCurve = InterpollationCurve.FastIncrease;

    private float _throttle;
    
    /// <summary>
    /// Average maxTorque of the active wheels; it stays 0 until the first recompute, so no drive
    /// torque is applied before then.
    /// </summary>
    private float _assignedTorque;

    private float _lastRigidbodyMass = 0.0f;

    private int _wheelIndex = 0;

    private float _brakeTorque;

    /// <summary>
    /// Average wheel acceleration, used as the number of seconds the throttle needs to go from 0 to
    /// 1.
    /// </summary>
    private float _acceleration = 1;

    private float _steeringVelocity = 0;
    
    private float _forwardAxis = 0;

    private float _speed = 0;

    private float _lastForwardAxis;

    private float _lastHorizontalAxis;

    private Rigidbody _body;

    private IMachineControl _control;

    private float[] _trackWheelPositions;

    private float[] _trackWheelNormalizedPositions;

    private float[] tracksWeights;

    private TankTrackAudio _rectifier;

    /// <summary>
    /// Seconds left until the averaged wheel values are recomputed; the starting value of 1 puts
    /// the first recompute after one second of physics time.
    /// </summary>
    private float _updateDelay = 1;

    /// <summary>
    /// False while an alignment rectifier runs, which keeps both axes at the zero set in
    /// AlignmentRectifierStarted.
    /// </summary>
    private bool _trackUpdate = true;

    public void Initialize(Rigidbody m, IMachineControl control, ITicker ticker)
    {
        var tracks = m.GetComponentsInChildren<CubeTankTrack>();

        // Can't have tracks if we have no wheels...
        if (tracks.Length == 0)
        {
            // Returning here leaves _body null, so Tick and PhysicsTick do nothing, and nothing is
            // registered with the ticker.
            return;
        }

        _control = control;
        
        _body = m;

        _trackWheels.AddRange(tracks);

        foreach (CubeTankTrack track in tracks)
        {
            track.side = Vector3.Dot(track.transform.position - m.worldCenterOfMass, m.transform.right) > 0f ? CubeTankTrack.MachineSide.right : CubeTankTrack.MachineSide.left;
        }

        ticker.Add(this);

        UpdateTrackPositions();

        _rectifier = new TankTrackAudio(_body, tracks);
    }

    public void AlignmentRectifierStarted()
    {
        _trackUpdate = false;
        _forwardAxis = 0;
        _steeringVelocity = 0;
    }

    public void AlignmentRectifierEnded()
    {
        _trackUpdate = true;
    }

    public void Tick(float ds)
    {
        if (_body == null || _body.gameObject.activeInHierarchy == false)
        {
            return;
        }

        if (_trackUpdate)
            UpdateLocalValues();

        _rectifier.UpdateRpm(ds);

        UpdateTrackAnimations();
    }

    public void PhysicsTick(float ds)
    {
        if (_body == null || _body.gameObject.activeInHierarchy == false)
        {
            return;
        }

        UpdateForwardInput(ds);

        UpdateWheels(ds);

        UpdateFriction();
    }

    private void UpdateForwardInput(float ds)
    {
        bool updateMass = false;
        // Masses are compared after rounding, so 100.2 against 100.4 is no change while 100.4
        // against 100.6 is.
        if (Mathf.RoundToInt(_body.mass) != Mathf.RoundToInt(_lastRigidbodyMass))
        {
            _lastRigidbodyMass = _body.mass;
            updateMass = true;
        }

        // Get the wheel state for this wheel
        for (int i = _trackWheels.Count - 1; i >= 0; i--)
        {
            CubeTankTrack trackWheel = _trackWheels[i];
            if (trackWheel != null && !trackWheel.gameObject.activeSelf)
            {
                _disabledTrackWheels.Add(trackWheel);
                GameObjectUtility.RemoveAtSwapBack(_trackWheels, i);
                updateMass = true;
            }
            else if (trackWheel == null)
            {
                GameObjectUtility.RemoveAtSwapBack(_trackWheels, i);
            }
            else
                trackWheel.CalculatRPM();
        }

        for (int i = _disabledTrackWheels.Count - 1; i >= 0; i--)
        {
            CubeTankTrack trackWheel = _disabledTrackWheels[i];
            if (trackWheel != null && trackWheel.gameObject.activeSelf)
            {
                _trackWheels.Add(trackWheel);
                GameObjectUtility.RemoveAtSwapBack(_disabledTrackWheels, i);
                updateMass = true;
            }
        }

        // A change starts a 2-second countdown only when none is pending, so further changes
        // during the countdown don't extend it; with ds 0.02 the recompute comes 100 physics steps
        // later.
        if (updateMass && _updateDelay <= 0)
        {
            _updateDelay = 2;
        }

        if (_updateDelay > 0)
        {
            _updateDelay -= ds;

            if (_updateDelay <= 0)
            {
                _assignedTorque = ComputeAverageAssignedTorque();
                ComputeAverageBrakeTorque();
                _acceleration = ComputeAverageAcceleration();
                UpdateTrackPositions();
            }
        }

        // _lastForwardAxis holds the axis copied in the previous step, so pressing forward from
        // idle or switching from 1 to -1 restarts the throttle ramp at 0.
        if (_control.forwardAxis != 0 && _control.forwardAxis != _lastForwardAxis)
            _throttle = 0;

        _speed = ComputeCurrentAverageRPM();
    }

    private void UpdateWheels(float ds)
    {
        // Throttle must run before the _last values are overwritten, because it compares the
        // current axes with the previous step's.
        var acceleration = Throttle(ds);

        _lastForwardAxis = _forwardAxis;
        _lastHorizontalAxis = _steeringVelocity;

        var currentTorque = ComputeCurrentTorque();

        var requestedTorque = 0.0f;

        // See if we are changing RPM's this frame
        if (_forwardAxis != 0.0f || _steeringVelocity != 0.0f)
        {
            // Without any input the requested torque stays 0 and the wheels receive only brake
            // torque.
            requestedTorque = currentTorque * acceleration;
        }

        for (int i = _trackWheels.Count - 1; i >= 0; i--)
        {
            CubeTankTrack wheel = _trackWheels[i];

            float brakeTorque = _brakeTorque;

            float wheelTorque = requestedTorque;

            float torqueScalar = CalculateTorqueScalar(wheel);

            wheelTorque *= torqueScalar;

            // Drive torque is cut above a speed cap scaled by the shaped throttle; maxRPM 300 with
            // a throttle of 0.5 cuts torque above 150 RPM.
            if (Mathf.Abs(wheel.GetRpm()) > wheel.maxRPM * acceleration)
            {
                wheelTorque = 0;
            }

            wheel.SetTorque(wheelTorque, brakeTorque);

            wheel.UpdateLoad();
        }
    }

    private float CalculateTorqueScalar(CubeTankTrack wheel)
    {
        // Steering -1 with forward 1 gives right wheels 1 and left wheels clutchTurnScalar;
        // steering -1 with forward 0 gives right 1 and left -1, so the sides push against each
        // other and the tank spins in place. No input at all gives 0.
        float torqueScalar = 0.0f;

        // == TURNING LEFT ==
        if (_steeringVelocity < 0.0f)
        {
            // This is a right side wheel
            if (wheel.side != CubeTankTrack.MachineSide.left)
                torqueScalar = 1.0f;   // These wheels run at full power
            // The tank isn't moving forward I.E. Its Spinning
            else if (_forwardAxis == 0)  // (If we aren't driving)
                torqueScalar = -1.0f;   // These wheels run at full power
            // This is a Left side wheel and we are driving
            else
                torqueScalar = wheel.clutchTurnScalar;   // This wheels are disabled or reduced power
        }
        // == TURNING RIGHT ==
        else if (_steeringVelocity > 0.0f)
        {
            // This is a left side wheel
            if (wheel.side != CubeTankTrack.MachineSide.right)
                torqueScalar = 1.0f;   // These wheels run at full power
            // The tank isn't moving forward I.E. Its Spinning
            else if (_forwardAxis == 0)  // (If we aren't driving)
                torqueScalar = -1.0f;   // These wheels run at full power
            // This is a right side wheel and we are driving
            else
                torqueScalar = wheel.clutchTurnScalar;   // This wheels are disabled or reduced power
        }
        else if (_forwardAxis != 0.0f)
            torqueScalar = 1.0f;

        // Reversing negates every case, and the next check negates it again for a wheel whose up
        // axis points along the body's right.
        if (_forwardAxis < 0.0f)
            torqueScalar = -torqueScalar;

        // flip orientation for opposing wheels
        if (Vector3.Dot(_body.transform.right, wheel.transform.up) > 0.0f)
            torqueScalar = -torqueScalar;

        return torqueScalar;
    }

    private float ComputeCurrentAverageRPM()
    {
        if (_trackWheels.Count == 0) return 0;

        float rpm = 0;

        for (int i = _trackWheels.Count - 1; i >= 0; i--)
        {
            rpm += _trackWheels[i].GetNormalizedRpm();
        }

        rpm = rpm / _trackWheels.Count;

        return rpm;
    }

    private float ComputeAverageAssignedTorque()
    {
        float averageRPM = 0;
        int wheelCount = 0;

        for (int i = _trackWheels.Count - 1; i >= 0; i--)
        {
            averageRPM += _trackWheels[i].maxTorque;
            wheelCount++;
        }

        if (wheelCount > 0)
            averageRPM = averageRPM / wheelCount;

        return averageRPM;
    }

    private float ComputeCurrentTorque()
    {
        // The assigned torque is scaled by _speed weighed through TurnCurve, so the available
        // torque depends on how fast the wheels already turn.
        float acceleration = CurveMath.Weigh(_speed, 1, TurnCurve);
        
        return _assignedTorque * acceleration;
    }

    private void UpdateTrackAnimations()
    {
    }

    private void ComputeAverageBrakeTorque()
    {
        _brakeTorque = 0;

        int wheelCount = 0;

        for (int i = _trackWheels.Count - 1; i >= 0; i--)
        {
            _brakeTorque += _trackWheels[i].motorizedBrakeTorque;
            wheelCount++;
        }

        if (wheelCount > 0)
            _brakeTorque = _brakeTorque / wheelCount;
    }

    private float ComputeAverageAcceleration()
    {
        float averageAcceleration = 0;
        int wheelCount = 0;

        for (int j = _trackWheels.Count - 1; j >= 0; j--)
        {
            averageAcceleration += _trackWheels[j].acceleration;
            wheelCount++;
        }

        if (wheelCount > 0)
            averageAcceleration = averageAcceleration / wheelCount;

        return averageAcceleration;
    }

    private void UpdateLocalValues()
    {
        _forwardAxis = _control.forwardAxis;

        _steeringVelocity = _control.horizontalAxis;
    }

    private float Throttle(float ds)
    {
        // No input ramps the throttle down; input ramps it up unless both axes changed in the same
        // step, in which case it holds. With _acceleration 0.5 and ds 0.02 each step adds 0.04,
        // reaching 1 after 25 steps; an _acceleration of 0 makes the step infinite, so Clamp01
        // jumps straight to 0 or 1.
        if (_forwardAxis == 0 && _steeringVelocity == 0)
        {
            _throttle = Mathf.Clamp01(_throttle - (ds / _acceleration));
        }
        else if (_lastForwardAxis == _forwardAxis || _lastHorizontalAxis == _steeringVelocity)
        {
            _throttle = Mathf.Clamp01(_throttle + (ds / _acceleration));
        }

        return CurveMath.Weigh(_throttle, 1,
                                  SpeedCurve);
    }

    //update the friction of one wheels every fixed frame
    private void UpdateFriction()
    {
        if (_trackWheels.Count == 0)
            return;
        // The index advances before use, so with several wheels the first update touches index 1,
        // and it wraps to 0 if the list has shrunk below it; with 4 wheels each one gets friction
        // every 4th step.
        _wheelIndex++;
        if (_wheelIndex >= _trackWheels.Count)
            _wheelIndex = 0;
        CubeTankTrack wheel = _trackWheels[_wheelIndex];

        wheel.UpdateFriction(_speed);
    }

    private void UpdateTrackPositions()
    {
        // The arrays are sized once, from the wheel count at the first call; for a single
        // Initialize, wheels only leave the active list or come back to it, so its count never
        // exceeds that size.
        if (_trackWheelPositions == null)
        {
            _trackWheelPositions = new float[_trackWheels.Count];
            _trackWheelNormalizedPositions = new float[_trackWheels.Count];
            tracksWeights = new float[_trackWheels.Count];
        }

        CalculateTrackWheelsNormalizedPosition();
    }

    private void CalculateTrackWheelsNormalizedPosition()
    {
        if (_trackWheels.Count == 0)
            return;

        int i;

        float maxBackwards = float.MinValue;
        float maxForward = float.MaxValue;
        var centerOfMass = _body.worldCenterOfMass;
        var forward = _body.transform.forward;

        // First pass: find extreme points along direction
        for (i = 0; i < _trackWheels.Count; i++)
        {
            // Each position is the signed distance along the body's forward axis from the center
            // of mass, rounded to one decimal (1.26 becomes 1.3); maxBackwards ends up as the
            // largest value and maxForward as the smallest.
            _trackWheelPositions[i] = (float)System.Math.Round( Vector3.Dot(_trackWheels[i].trackRoot.position - centerOfMass, forward), 1);

            if (_trackWheelPositions[i] > maxBackwards)
                maxBackwards = _trackWheelPositions[i];

            if (_trackWheelPositions[i] < maxForward)
                maxForward = _trackWheelPositions[i];
        }

        float wheelbase = maxBackwards - maxForward;

        // A wheelbase under 0.1 is replaced by 1 so that the divisions below stay finite.
        if (wheelbase < 0.1f)
            wheelbase = 1f;

        // Example: positions -1, 0 and 2 give wheelbase 3, maxX 0.667, minX 0.333 and maxMinXR
        // 0.333.
        float maxX = Mathf.Abs(maxBackwards) / wheelbase;
        float minX = Mathf.Abs(maxForward) / wheelbase;

        float minMaxXR = Mathf.Min(maxX, minX);
        float maxMaxXR = Mathf.Max(maxX, minX);
        float maxMinXR = maxMaxXR - minMaxXR;
        int lapedCount = 0;
        float totalMaxRSurplus = 0f;
        float totalMinRSurplus = 0f;

        // Second pass: find how close wheels are to the extremes
        for (i = 0; i < _trackWheels.Count; i++)
        {
            float R = _trackWheelPositions[i] - maxForward;
            // This is 0 at the maxForward end and 1 at the maxBackwards end; the example gives 0,
            // 0.333 and 1.
            _trackWheelNormalizedPositions[i] = R / wheelbase;

            float XRInverse = 1 - (minX + (_trackWheelNormalizedPositions[i] * maxMinXR));

            //Check if a wheel is overlapped between the maximum and the minimum
            if (_trackWheelNormalizedPositions[i] > 0.05f && _trackWheelNormalizedPositions[i] < 0.95f)
            {
                // Only the example's middle wheel falls inside this band: its XRInverse of 0.556
                // adds 0.185 to the max surplus and 0.093 to the min surplus.
                lapedCount++;

                totalMaxRSurplus += 0.5f * XRInverse * (1 - _trackWheelNormalizedPositions[i]);
                totalMinRSurplus += 0.5f * XRInverse * (_trackWheelNormalizedPositions[i]);
            }
        }

        //Remove wheels overlap surplus
        if (lapedCount > 0)
        {
            totalMaxRSurplus = totalMaxRSurplus / lapedCount;
            totalMinRSurplus = totalMinRSurplus / lapedCount;
            // With that one overlapping wheel the example's maxX drops to 0.481 and its minX to
            // 0.241.
            maxX -= totalMaxRSurplus;
            minX -= totalMinRSurplus;
        }

        // Third pass: Compute final softcap for the forces based on their position in the "swing plane"
        float totalSplit = 0;
        for (i = 0; i < _trackWheels.Count; i++)
        {
            // Weights fall toward the maxBackwards end; the example gives 0.759, 0.648 and 0.426.
            tracksWeights[i] = Mathf.Clamp01(1 - (minX + (_trackWheelNormalizedPositions[i] * maxMinXR)));
            totalSplit += tracksWeights[i];
        }

        // If all the weights together come to less than 0.1, every wheel gets an equal weight of
        // 1.
        if (totalSplit < 0.1f)
        {
            for (i = 0; i < _trackWheels.Count; i++)
            {
                tracksWeights[i] = 1;
                totalSplit += tracksWeights[i];
            }
        }
    }
}
