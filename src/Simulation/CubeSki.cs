/*
 * A ski part. Its wheel collider carries the machine on the ground; the ski manager steers it
 * through a wheel controller, brakes it by the machine's mass and speed, and gives it the ski's
 * friction. A ski behind the machine's centre of mass steers the other way.
 */
using System;
using UnityEngine;

namespace Simulation
{
    public sealed class CubeSki : MonoBehaviour
    {
        [Serializable]
        public sealed class BrakeProfile
        {
            public float brakeTorqueStopped;
            public float brakeTorqueFullSpeed = 1f;
            public float fullSpeed = 10f;
        }

        public float maxSteerAngle = 20f;
        public float steerDegreesPerSec = 90f;
        public float lightMass = 100f;
        public float heavyMass = 1000f;
        public BrakeProfile lightBrakeTorque = new BrakeProfile();
        public BrakeProfile heavyBrakeTorque = new BrakeProfile();
        public WheelFriction friction = new WheelFriction();

        internal WheelCollider wheelCollider;

        WheelController _wheelController;
        SkiGraphics _graphics;
        bool _steerInverted;

        internal WheelController GetWheelController()
        {
            return _wheelController;
        }

        public bool IsSteerInverted()
        {
            return _steerInverted;
        }

        public SkiGraphics GetSkiState()
        {
            return _graphics;
        }

        void Awake()
        {
            wheelCollider = GetComponentInChildren<WheelCollider>();
            _wheelController = new WheelController(wheelCollider);
            _graphics = GetComponent<SkiGraphics>();
        }

        void Start()
        {
            Rigidbody body = GameObjectUtility.FindRigidbodyInParents(transform);
            if (body != null)
            {
                _steerInverted = Vector3.Dot(transform.position - body.worldCenterOfMass, body.transform.forward) < 0f;
            }
        }
    }
}
