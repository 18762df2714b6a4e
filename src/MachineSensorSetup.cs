/*
 * Drives the wheels of the local machine from its controls on each physics step. Motorized
 * wheels get torque from the forward axis, scaled down when many wheels share the work, none past
 * the top rpm for the machine's weight (heavier machines reach maxRPMHeavy), and a stopping brake
 * when driven against their turning; idle motorized wheels brake with motorizedBrakeTorque and
 * free wheels with freeWheelBrakeTorque. Steerable wheels turn by the horizontal axis, rear ones
 * the other way. One wheel a step gets its grip from the ground material and its speed. While the
 * alignment rectifier works the controls are ignored.
 */
using System.Collections.Generic;
using Svelto.Ticker;
using UnityEngine;

internal sealed class MachineSensorSetup : CubeHoverBladeBase, IPhysicallyTickable
{
    readonly List<CubeWheel> _wheels = new List<CubeWheel>();
    Rigidbody _body;
    IMachineControl _control;
    bool _controlsEnabled = true;
    int _frictionIndex;
    WheelHit _hit;

    public void Initialize(Rigidbody body, IMachineControl control, ITicker ticker)
    {
        CubeWheel[] wheels = body.GetComponentsInChildren<CubeWheel>();
        if (wheels.Length == 0)
        {
            return;
        }
        _body = body;
        _control = control;
        _wheels.AddRange(wheels);
        ticker.Add(this);
    }

    public void AlignmentRectifierStarted()
    {
        _controlsEnabled = false;
    }

    public void AlignmentRectifierEnded()
    {
        _controlsEnabled = true;
    }

    public void PhysicsTick(float deltaSec)
    {
        if (_body == null || !_body.gameObject.activeInHierarchy)
        {
            return;
        }
        _wheels.RemoveAll(wheel => wheel == null);
        float forward = _controlsEnabled ? _control.forwardAxis : 0f;
        float steer = _controlsEnabled ? _control.horizontalAxis : 0f;

        int motorized = 0;
        for (int i = 0; i < _wheels.Count; i++)
        {
            if (_wheels[i].gameObject.activeSelf && _wheels[i].motorized)
            {
                motorized++;
            }
        }

        for (int i = 0; i < _wheels.Count; i++)
        {
            CubeWheel wheel = _wheels[i];
            if (!wheel.gameObject.activeSelf || wheel.wheelCollider == null)
            {
                continue;
            }
            WheelCollider collider = wheel.wheelCollider;
            if (wheel.motorized)
            {
                DriveWheel(wheel, collider, forward, motorized);
            }
            else
            {
                collider.motorTorque = 0f;
                collider.brakeTorque = wheel.freeWheelBrakeTorque;
            }
            if (wheel.steerable)
            {
                bool rear = Vector3.Dot(wheel.wheelTransform.position - _body.worldCenterOfMass, _body.transform.forward) < 0f;
                collider.steerAngle = wheel.maxSteeringAngle * steer * (rear ? -1f : 1f);
            }
            wheel.UpdateLoad();
        }

        UpdateFriction();
    }

    void DriveWheel(CubeWheel wheel, WheelCollider collider, float forward, int motorized)
    {
        if (forward == 0f)
        {
            collider.motorTorque = 0f;
            collider.brakeTorque = wheel.motorizedBrakeTorque;
            return;
        }
        float massPerWheel = _body.mass / Mathf.Max(1, motorized);
        float heaviness = Mathf.Clamp01((massPerWheel - wheel.massMaxSpeed) * wheel.inverseMassSpeedRange);
        float topRpm = Mathf.Lerp(wheel.maxRPM, wheel.maxRPMHeavy, heaviness);
        float share = wheel.diminishingReturns != null ? wheel.diminishingReturns.CalculateDiminishingReturnsScale(motorized) : 1f;
        float rpm = collider.rpm;
        if (rpm * forward < 0f)
        {
            collider.motorTorque = 0f;
            collider.brakeTorque = wheel.stoppingBrakeTorque;
        }
        else if (Mathf.Abs(rpm) > topRpm)
        {
            collider.motorTorque = 0f;
            collider.brakeTorque = wheel.aveDragBeyondMaxSpeed;
        }
        else
        {
            collider.motorTorque = wheel.maxTorque * wheel.acceleration * forward * share * wheel.loadScale;
            collider.brakeTorque = 0f;
        }
    }

    void UpdateFriction()
    {
        if (_wheels.Count == 0)
        {
            return;
        }
        _frictionIndex = (_frictionIndex + 1) % _wheels.Count;
        CubeWheel wheel = _wheels[_frictionIndex];
        if (wheel.friction == null || wheel.wheelCollider == null || !wheel.wheelCollider.GetGroundHit(out _hit) || _hit.collider == null)
        {
            return;
        }
        float materialFriction = _hit.collider.sharedMaterial != null ? _hit.collider.sharedMaterial.dynamicFriction : 0.5f;
        wheel.wheelCollider.forwardFriction = wheel.friction.GetForwardWheelFrictionCurve(materialFriction, wheel.GetNormalizedRpm());
        wheel.wheelCollider.sidewaysFriction = wheel.friction.GetSidewaysWheelFrictionCurve(materialFriction, wheel.GetNormalizedRpm());
    }
}
