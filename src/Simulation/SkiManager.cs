/*
 * Drives the ski parts of a machine on each physics tick and feeds a sled sound with the machine's
 * speed. InitialiseMachineSkis collects the CubeSki children, registers with the ticker and builds
 * a SkiAudioManager. With no skis it returns early, leaving machine null so that PhysicsTick does
 * nothing. Tick turns the horizontal axis into steer flags. PhysicsTick then steers, sets brake
 * torque from mass and forward speed, refreshes ground friction for one ski in turn, and updates
 * the sound parameter. AlignmentRectifierStarted and AlignmentRectifierEnded control whether Tick
 * reads input.
 */
using Svelto.ES.Legacy;
using System.Collections.Generic;
using UnityEngine;
using Svelto.Ticker;

namespace Simulation
{
    public class SkiAudioManager
    {
        Rigidbody machine;
        Transform machineTransform;
        GameObject machineAttachedGameObject;
        Vector3 lastFrameMachineRbPos = Vector3.zero;
        /// <summary>
        /// Holds the last eight forward-speed samples, which form a moving average.
        /// </summary>
        Queue<float> forwardSpeedSamples = new Queue<float>();

        public SkiAudioManager(Rigidbody machine, CubeSki[] skis)
        {
            // Returning here leaves machine null, and FixedUpdate then returns at once for
            // machines without skis.
            if (skis.Length == 0)
                //ignore drone
                return;

            this.machine = machine;
            this.machineTransform = machine.GetComponent<Transform>();
            machineAttachedGameObject = machine.gameObject;
            Fabric.EventManager.Instance.PostEvent("mec_sled_front", Fabric.EventAction.PlaySound, null, machineAttachedGameObject);
            Fabric.EventManager.Instance.SetParameter("mec_sled_front", "Size", 3, machineAttachedGameObject);
            Fabric.EventManager.Instance.SetParameter("mec_sled_front", "Distance", 0, machineAttachedGameObject);

            // Seeds the previous position so the first FixedUpdate does not measure a jump from
            // the origin.
            lastFrameMachineRbPos = machine.position;
        }

        public void FixedUpdate( float fixedDeltaTime )
        {
            if (machine == null)
                return;

            //forward speed = dot(velocity, machineForward)
            Vector3 machinePosition  = machine.position;
            // Speed comes from the change in rigidbody position over the step, not from
            // Rigidbody.velocity, and only its forward component's size is kept.
            Vector3 velocity         = (machinePosition - lastFrameMachineRbPos) / fixedDeltaTime;
            float forwardSpeed       = Mathf.Abs(Vector3.Dot(velocity, machineTransform.forward));
            lastFrameMachineRbPos    = machinePosition;

            forwardSpeedSamples.Enqueue(forwardSpeed);

            const int samples = 8;
            if (forwardSpeedSamples.Count > samples)
            {
                forwardSpeedSamples.Dequeue();
            }

            float averageSpeed = 0;
            foreach (float f in forwardSpeedSamples)
            {
                averageSpeed += f;
            }
            // The queue is never empty here, because a sample was just added.
            averageSpeed /= forwardSpeedSamples.Count;

            const float maxSpeed = 10.0f;
            // Example: an average of 5 gives 0.5, and anything from 10 upward gives 1.
            float finalScale = Mathf.Clamp01(averageSpeed/maxSpeed);

            Fabric.EventManager.Instance.SetParameter("mec_sled_front", "Velocity", finalScale, machineAttachedGameObject);
        }
    }

    public class SkiManager : CubeHoverBladeBase, IComponent, IPhysicallyTickable, ITickable
    {
        IMachineControl     horizontalDirectionInput;
        Rigidbody           machine;
        Transform           machineTransform;
        bool userSteerLeft;
        bool userSteerRight;
        /// <summary>
        /// True means Tick may read steering input; it starts true and is false only between
        /// AlignmentRectifierStarted and AlignmentRectifierEnded.
        /// </summary>
        bool alignmentRectifierStarted = true;

        readonly List<CubeSki>  skis = new List<CubeSki>();
        WheelHit                groundHit = new WheelHit();
        /// <summary>
        /// Round-robin cursor for UpdateSkiForceRound.
        /// </summary>
        int                     skisIndex;

        SkiAudioManager audioManager;

        public void InitialiseMachineSkis(Rigidbody machineToControl, IMachineControl controlScheme, ITicker ticker)
        {
            CubeSki[] skisOnTheMachine = machineToControl.GetComponentsInChildren<CubeSki>();
            // Without skis nothing is stored or registered, so machine and audioManager stay null.
            if(skisOnTheMachine.Length == 0) 
                return;

                skis.AddRange(skisOnTheMachine);
                horizontalDirectionInput = controlScheme;
            machine = machineToControl;
            machineTransform = machineToControl.GetComponent<Transform>();

            ticker.Add(this);

            // Built only when skis exist, so audioManager is set whenever PhysicsTick passes its
            // null check.
            audioManager = new SkiAudioManager(machineToControl, skisOnTheMachine);
        }

        public void AlignmentRectifierStarted()
        {
            // Clearing both flags makes CalculateSteering bring the skis back to centre while
            // input is ignored.
            alignmentRectifierStarted = false;
            userSteerLeft = false;
            userSteerRight = false;
        }

        public void AlignmentRectifierEnded()
        {
            alignmentRectifierStarted = true;
        }

        public void Tick(float deltaTime)
        {
            if (alignmentRectifierStarted)
            {
                // A positive axis steers left and a negative one right; zero sets neither, so the
                // skis recentre.
                userSteerLeft  = horizontalDirectionInput.horizontalAxis > 0;
                userSteerRight = horizontalDirectionInput.horizontalAxis < 0;
            }
        }

        public void PhysicsTick(float deltaSec)
        {
            if (machine == null) return;

            // Drops destroyed skis first so the loops below and the round-robin index only see
            // live ones.
            skis.RemoveAll(a => a == null);

            CalculateSteering(deltaSec);
            CalculateBraking();
            UpdateSkiForceRound();

            audioManager.FixedUpdate(deltaSec);
        }

        void CalculateSteering(float deltaSec)
        {
            CubeSki ski;

            // Steering applies only when exactly one flag is set; both or neither take the
            // recentring branch.
            if (userSteerLeft != userSteerRight)
            {
                // Direction
                float f = 0.0f;
                if (userSteerLeft)
                {
                    f = 1.0f;
                }
                else if (userSteerRight)
                {
                    f = -1.0f;
                }

                // deltaTime
                f *= deltaSec;

                for (int i = 0; i < skis.Count; i++)
                {
                    ski = skis[i];
                    if (ski.gameObject.activeSelf)
                    {
                        float currentSteerAngle = ski.GetWheelController().SteerAngle;
                        float maxSteerDegrees = ski.maxSteerAngle;
                        float steerDegreesPerSec = ski.steerDegreesPerSec;
                        // Example: a deltaSec of 0.02 at 90 degrees per second turns the angle by
                        // 1.8 degrees per tick, clamped to plus or minus maxSteerAngle.
                        float steerDir = f * steerDegreesPerSec;
                        if (ski.IsSteerInverted())
                        {
                            steerDir *= -1.0f;
                        }
                        ski.GetWheelController().SetSteerAngle(Mathf.Clamp(currentSteerAngle + steerDir, -maxSteerDegrees, maxSteerDegrees));
                    }
                }
            }
            else
            {
                for (int i = 0; i < skis.Count; i++)
                {
                    ski = skis[i];
                    if (ski.gameObject.activeSelf)
                    {
                        float steerAngle = ski.GetWheelController().SteerAngle;
                        float steerDelta = deltaSec * ski.steerDegreesPerSec;
                        // Moves the angle toward zero by one step and snaps it to zero when it is
                        // within a step, so it never crosses centre. Example: 1 degree against a
                        // 1.8 degree step becomes 0.
                        if (Mathf.Abs(steerAngle) > steerDelta)
                        {
                            ski.GetWheelController().SetSteerAngle(steerAngle - (steerDelta * Mathf.Sign(steerAngle)));
                        }
                        else
                        {
                            ski.GetWheelController().SetSteerAngle(0.0f);
                        }
                    }
                }
            } 
        }

        void CalculateBraking()
        {
            for (int i = 0; i < skis.Count; i++)
            {
                CubeSki ski = skis[i];
                if (ski.gameObject.activeSelf)
                {
                    // Lookup friction value
                    float minBrakeTorque = 0.0f;
                    float maxBrakeTorque = 1.0f;
                    float cutOffVeclocity = 10.0f;

                    // Brake values come from the light profile at or below lightMass, from the
                    // heavy profile at or above heavyMass, and by linear blending in between.
                    if (machine.mass <= ski.lightMass)
                    {
                        minBrakeTorque = ski.lightBrakeTorque.brakeTorqueStopped;
                        maxBrakeTorque = ski.lightBrakeTorque.brakeTorqueFullSpeed;
                        cutOffVeclocity = ski.lightBrakeTorque.fullSpeed;
                    }
                    else if (machine.mass >= ski.heavyMass)
                    {
                        minBrakeTorque = ski.heavyBrakeTorque.brakeTorqueStopped;
                        maxBrakeTorque = ski.heavyBrakeTorque.brakeTorqueFullSpeed;
                        cutOffVeclocity = ski.heavyBrakeTorque.fullSpeed;
                    }
                    else
                    {
                        // This branch runs only when lightMass < mass < heavyMass, so the divisor
                        // is positive. Example: light 100, heavy 300 and mass 200 give d = 0.5,
                        // halfway between the two profiles.
                        float d = (machine.mass - ski.lightMass) / (ski.heavyMass - ski.lightMass);
                        minBrakeTorque = ski.lightBrakeTorque.brakeTorqueStopped + (d * (ski.heavyBrakeTorque.brakeTorqueStopped - ski.lightBrakeTorque.brakeTorqueStopped));
                        maxBrakeTorque = ski.lightBrakeTorque.brakeTorqueFullSpeed + (d * (ski.heavyBrakeTorque.brakeTorqueFullSpeed - ski.lightBrakeTorque.brakeTorqueFullSpeed));
                        cutOffVeclocity = ski.lightBrakeTorque.fullSpeed + (d * (ski.heavyBrakeTorque.fullSpeed - ski.lightBrakeTorque.fullSpeed));
                    }

                    // Calculate Velocity
                    float forwardVelocity = Mathf.Abs(Vector3.Dot(machineTransform.forward, machine.velocity));
                    float finalBrakeTorque = 0.0f;
                    // Forward velocity is never negative, so a cut-off of zero or less always
                    // takes this branch, and the division below never divides by zero.
                    if (forwardVelocity >= cutOffVeclocity)
                    {
                        finalBrakeTorque = maxBrakeTorque;
                    }
                    else
                    {
                        // Linear friction when below cut off velocity
                        float lerpDelta = forwardVelocity / cutOffVeclocity;
                        // Example: a speed of 5 against a cut-off of 10 gives a torque halfway
                        // between the stopped and full-speed values.
                        finalBrakeTorque = minBrakeTorque + (lerpDelta * (maxBrakeTorque - minBrakeTorque));
                    }

                    ski.GetWheelController().SetBrakeTorque(finalBrakeTorque);
                    // Draws a ray backward from the ski, scaled to the torque, for inspection in
                    // the editor.
                    Debug.DrawRay(ski.transform.position, -machine.transform.forward * finalBrakeTorque * 0.01f, Color.blue);
                }
            }
        }

        void UpdateSkiForceRound()
        {
            if (skis.Count == 0)
                return;

            // Updates one ski per physics tick, so with four skis each one is refreshed every
            // fourth tick. The wrap also covers the list shrinking after RemoveAll.
            skisIndex += 1;
            if (skisIndex >= skis.Count)
                skisIndex = 0;

            UpdateSki(skis[skisIndex]);
        }

        void UpdateSki(CubeSki ski)
        {
            WheelCollider wheelCollider = ski.wheelCollider;
            WheelFriction friction = ski.friction;

            // Friction curves change only while the ski touches a collider; when it is airborne
            // the last curves stay in place.
            if (wheelCollider.GetGroundHit(out groundHit) && groundHit.collider != null)
            {
                // A fallback of 0.5 applies when the ground has no physics material; otherwise the
                // material's dynamicFriction is used.
                float staticFriction = 0.5f;
                if (groundHit.collider.sharedMaterial != null)
                {
                    staticFriction = groundHit.collider.sharedMaterial.dynamicFriction;
                }
                // Example: 300 rpm gives a wheelSpeed of 3.
                float wheelSpeed = wheelCollider.rpm * 0.01f; // 1 / 100  (sec/min)/(revolution/hundredth of a min) = revolution/hundredth of a second
                // Final force = WheelFriction depending on : staticFriction * wheelSpeed
                // Speed of wheel effects tire friction
                wheelCollider.forwardFriction = friction.GetForwardWheelFrictionCurve(staticFriction, wheelSpeed);
                wheelCollider.sidewaysFriction = friction.GetSidewaysWheelFrictionCurve(staticFriction, wheelSpeed);
            }
        }
    }
}
