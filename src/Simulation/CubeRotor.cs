/*
 * A rotor part. Its blades spin on the spinning pivot and lean on the tilt pivot the way the
 * machine moves; its ground effect marks the ground below. The rotor ticker sorts it by the face
 * it stands on (an upright rotor lifts) and the rotor's tier picks its sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Simulation
{
    public sealed class CubeRotor : MonoBehaviour
    {
        /* The blades' look: spin rates a frame, the lean and the ground effect. */
        [Serializable]
        public sealed class RotorGraphics
        {
            public float rotateRatePerFrame = 5f;
            public float rotateRateFastPerFrame = 20f;
            public float rotateRandomScale = 1f;
            public float tiltAmount = 10f;
            public float tiltRate = 30f;
            public Quaternion currentTilt = Quaternion.identity;
            public Transform groundEffect;
            public float effectDistance = 10f;
            public Vector3 effectRotation;
            public bool groundEffectHidden;
            public List<ParticleSystem> particleSystems = new List<ParticleSystem>();
        }

        /* Where the rotor sits on the machine: whether its blades lean (canTilt) and whether it is on
           the machine's right side (onRightSide), which turns the lean of a sideways move round. */
        public sealed class Placement
        {
            public bool canTilt;
            public bool onRightSide;
        }

        /* The rotor's state as the rotor ticker keeps it. */
        public sealed class RotorData
        {
            public CubeFace face = CubeFace.Up;
            public bool isUpright;
            public bool isSpinning;
        }

        public Transform spinningPivot;
        public Transform tiltPivot;
        public RotorGraphics graphics = new RotorGraphics();
        public int audioLevel = 1;
        public bool isHidden;

        readonly Placement _placement = new Placement();
        readonly RotorData _data = new RotorData();

        public Transform T
        {
            get { return transform; }
        }

        public Placement GetPlacement()
        {
            return _placement;
        }

        public RotorData GetData()
        {
            return _data;
        }

        void Awake()
        {
            graphics.rotateRandomScale = UnityEngine.Random.Range(0.9f, 1.1f);
            Rigidbody body = GameObjectUtility.FindRigidbodyInParents(transform);
            Transform machine = body != null ? body.transform : transform.root;
            Vector3 up = Quaternion.Inverse(machine.rotation) * transform.up;
            _data.face = FaceOf(up);
            _placement.canTilt = _data.face == CubeFace.Up;
            _placement.onRightSide = (Quaternion.Inverse(machine.rotation) * (transform.position - machine.position)).x > 0f;
        }

        static CubeFace FaceOf(Vector3 up)
        {
            if (Mathf.Abs(up.y) >= Mathf.Abs(up.x) && Mathf.Abs(up.y) >= Mathf.Abs(up.z))
            {
                return up.y >= 0f ? CubeFace.Up : CubeFace.Down;
            }
            if (Mathf.Abs(up.x) >= Mathf.Abs(up.z))
            {
                return up.x >= 0f ? CubeFace.Right : CubeFace.Left;
            }
            return up.z >= 0f ? CubeFace.Front : CubeFace.Back;
        }
    }
}
