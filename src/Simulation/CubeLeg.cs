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
        /* Where the foot is and how the leg moves: detached (wyd), velocity (wyh), speed (wyi),
           last position (wyj), foot target (wyf), extension (wyg), planted (wyl) with its planted
           position (wym) and whether the foot found ground (wyk, set by wyy). */
        public sealed class FootState
        {
            public bool wyd;
            public Vector3 wyh;
            public float wyi;
            public Vector3 wyj;
            public Vector3 wyf;
            public float wyg;
            public bool wyl;
            public Vector3 wym;
            public bool wyk;

            public void wyy(bool grounded)
            {
                wyk = grounded;
            }
        }

        /* A jump: started (wxn) and back on the ground (wxo). */
        public sealed class JumpState
        {
            public bool wxn;
            public bool wxo = true;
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
            _foot.wyj = transform.position;
            _foot.wyf = transform.position - transform.up * maxLegLength;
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
            _foot.wyd = true;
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
            return _foot.wyl ? _foot.wym : _foot.wyf;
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
            return _foot.wyd;
        }

        /* Updates the foot's state before it is placed: planted while the leg stands still, its
           extension, and its height for the sounds. */
        internal void UpdateFootState()
        {
            _foot.wyl = _foot.wyi < 0.1f && _foot.wyk;
            Vector3 foot = GetFootPosition();
            _foot.wyg = Vector3.Dot(foot - GetLegBasePosition(), GetDown());
            _interpolator.w_heightPercentage = Mathf.Clamp01(_foot.wyg / maxLegLength);
            _interpolator.w_isFar = !_foot.wyk;
            _landing.isLanding = _jump.wxn && !_jump.wxo;
            _landing.isLanded = _foot.wyk;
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
            return _foot.wyf;
        }
    }
}
