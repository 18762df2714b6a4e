/*
 * A leg part. A machine with legs (like one with wings or hover blades) tips over more easily, so
 * its alignment rectifier rights it with the stronger torque.
 * The leg controller puts its foot on the ground below it each frame (the foot target, planted
 * while the machine stands still) and the machine's legs then hold it at the leg's ideal height;
 * the leg's tier picks its sounds.
 */
using UnityEngine;

namespace Simulation
{
    public sealed class CubeLeg : MonoBehaviour
    {
        /* Where the foot is and how the leg moves: detached, velocity, speed, last position, foot
           target, extension, planted with its planted position, and whether the foot found ground. */
        public sealed class FootState
        {
            public bool detached;
            public Vector3 velocity;
            public float speed;
            public Vector3 lastPosition;
            public Vector3 target;
            public float extension;
            public bool planted;
            public Vector3 plantedPosition;
            public bool foundGround;

            public void SetFoundGround(bool grounded)
            {
                foundGround = grounded;
            }
        }

        /* A jump: started, and back on the ground (landed). */
        public sealed class JumpState
        {
            public bool started;
            public bool landed = true;
        }

        /* The foot's height for its sounds: far from the ground and how far up the leg it is. */
        public sealed class Interpolator
        {
            public bool w_isFar = true;
            public float w_heightPercentage;
        }

        public sealed class LandingState
        {
            public bool isLanding;
            public bool isLanded;
        }

        public LegMovementData lightLegMovement = new LegMovementData();
        public LegMovementData heavyLegMovement = new LegMovementData();
        public float lightLegMass = 100f;
        public float heavyLegMass = 2000f;
        public float footOffsetToLegBase = 0.5f;
        public float validLegRadius = 1f;
        public float maxLegLength = 4f;
        public int tier = 7;
        public Transform targetCrater;

        internal Rigidbody parentRigidbody;

        readonly FootState _foot = new FootState();
        readonly JumpState _jump = new JumpState();
        readonly Interpolator _interpolator = new Interpolator();
        readonly LandingState _landing = new LandingState();
        CubeFaceTracker _modelData;

        void Awake()
        {
            _modelData = new CubeFaceTracker(transform, 0f);
            _foot.lastPosition = transform.position;
            _foot.target = transform.position - transform.up * maxLegLength;
        }

        void Start()
        {
            parentRigidbody = GameObjectUtility.FindRigidbodyInParents(transform);
            if (parentRigidbody != null)
            {
                _modelData.Speed = parentRigidbody.mass;
            }
        }

        void OnDisable()
        {
            _foot.detached = true;
        }

        internal CubeFaceTracker GetAttachedModelData()
        {
            return _modelData;
        }

        internal FootState GetFootState()
        {
            return _foot;
        }

        internal JumpState GetJumpState()
        {
            return _jump;
        }

        internal LegMovementData GetLegMovement()
        {
            return _modelData.Speed > (lightLegMass + heavyLegMass) * 0.5f ? heavyLegMovement : lightLegMovement;
        }

        /* The leg's base. */
        internal Vector3 GetLegBasePosition()
        {
            return transform.position;
        }

        /* The foot. */
        internal Vector3 GetFootPosition()
        {
            return _foot.planted ? _foot.plantedPosition : _foot.target;
        }

        internal Vector3 GetUp()
        {
            return transform.up;
        }

        internal Vector3 GetDown()
        {
            return -transform.up;
        }

        /* A detached leg is no longer moved. */
        internal bool IsDetached()
        {
            return _foot.detached;
        }

        /* Updates the foot's state before it is placed: planted while the leg stands still, its
           extension, and its height for the sounds. */
        internal void UpdateFootState()
        {
            _foot.planted = _foot.speed < 0.1f && _foot.foundGround;
            Vector3 foot = GetFootPosition();
            _foot.extension = Vector3.Dot(foot - GetLegBasePosition(), GetDown());
            _interpolator.w_heightPercentage = Mathf.Clamp01(_foot.extension / maxLegLength);
            _interpolator.w_isFar = !_foot.foundGround;
            _landing.isLanding = _jump.started && !_jump.landed;
            _landing.isLanded = _foot.foundGround;
            if (targetCrater != null)
            {
                targetCrater.position = foot;
            }
        }

        internal Interpolator GetInterpolator()
        {
            return _interpolator;
        }

        internal LandingState GetLandingState()
        {
            return _landing;
        }

        internal Vector3 GetLandingPosition()
        {
            return _foot.target;
        }
    }
}
