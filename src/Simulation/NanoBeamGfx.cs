/*
 * Draws one beam made of a beam mesh and a smoke mesh. Each frame it scrolls both textures and
 * spins the smoke, and it stretches the object along local z to match the beam length. StartBeam
 * and StopBeam can grow or shrink that length with a short HOTween sequence, and while a sequence
 * runs, UpdateBeam ignores new targets. After every scale change, MatchLength retiles both
 * materials so the texture keeps the same density. MaxRange must be set before an animated
 * StartBeam, because it divides the tween time.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Simulation
{
    public class NanoBeamGfx : MonoBehaviour
    {
        public Transform smoke;
        public Transform beam;

        public float beamPeriod = 3f;
        public float smokeRotationPeriod = 3f;
        public float smokePeriod = 3f;
        public float beamScaleFactor = 2.5f;

        /// <summary>
        /// Time elapsed within each animation period, wrapped by Update; these values drive the
        /// texture offsets and the smoke roll.
        /// </summary>
        private float _beamVelocity;
        private float _smokeVelocity;
        private float _smokeRotationVelocity;

        private Material _smokeMaterial;
        private Material _beamMaterial;

        private float _maxRange;

        private Vector3 _targetPosition;
        private Transform _cameraTransform;
        /// <summary>
        /// Texture tiling along y, read from the materials in Awake; MatchLength multiplies it by
        /// the current z scale.
        /// </summary>
        private float _smokeOffset;
        private float _beamOffset;

        /// <summary>
        /// Goes false as soon as a stop begins, so IsActive can be false while the shrink tween is
        /// still running.
        /// </summary>
        private bool _beamEnabled;
        private Sequence _scaleSequence;

        public bool IsActive { get { return _beamEnabled; } }

        /// <summary>
        /// True while a grow or shrink sequence runs; the completion callbacks reset the field to
        /// null.
        /// </summary>
        public bool IsTweening { get { return _scaleSequence != null; } }

        public float MaxRange
        {
            get { return _maxRange; }
            set { _maxRange = value; }
        }

        private void Awake()
        {
            _cameraTransform = Camera.main.transform;
            _smokeMaterial =
                smoke.GetComponentInChildren<MeshRenderer>().materials[0];
            _beamMaterial =
                beam.GetComponentInChildren<MeshRenderer>().materials[0];
            _smokeOffset = _smokeMaterial.mainTextureScale.y;
            _beamOffset = _beamMaterial.mainTextureScale.y;
        }

        public void StartBeam(bool animate, float length, TweenDelegate.TweenCallback cb)
        {
            // Resetting the phases makes every start scroll from texture offset zero.
            _beamVelocity = 0.0f;
            _smokeVelocity = 0.0f;
            _smokeRotationVelocity = 0.0f;

            gameObject.SetActive(true);
            _beamEnabled = true;

            if (animate)
            {
                // Killing the old sequence first keeps two tweens from fighting over localScale.
                if (_scaleSequence != null) _scaleSequence.Kill();
                // Example: length 40 with MaxRange 80 scales z to 40 * 2.5 = 100 over (40 / 80) *
                // 0.1 = 0.05 seconds, so shorter beams grow faster and a full-range beam takes 0.1
                // seconds.
                _scaleSequence =
                    _Animate(
                        length * beamScaleFactor,
                        (length / MaxRange) * 0.1f,
                        delegate
                        {
                            // Clearing the field before invoking the callback lets the callback
                            // already see IsTweening as false.
                            _scaleSequence = null;
                            cb.Invoke();
                        },
                        MatchLength);
            }
            else
            {
                // Without animation, the callback runs synchronously, before StartBeam returns.
                if (_scaleSequence != null) _scaleSequence.Kill();
                _scaleSequence = null;
                var tf = transform;
                var s = tf.localScale;
                s.z = length * beamScaleFactor;
                tf.localScale = s;
                MatchLength();
                cb.Invoke();
            }
        }

        public void StopBeam(bool animate)
        {
            _beamEnabled = false;

            if (animate)
            {
                if (_scaleSequence != null) _scaleSequence.Kill();
                // Shrinks z to zero over 0.1 seconds; the object is deactivated only when the
                // sequence completes, in _OnStopped.
                _scaleSequence =
                    _Animate(
                        0.0f,
                        0.1f,
                        _OnStopped,
                        () => MatchLength());
            }
            else
            {
                if (_scaleSequence != null) _scaleSequence.Kill();
                _scaleSequence = null;
                gameObject.SetActive(false);
            }
        }

        private void _OnStopped()
        {
            _scaleSequence = null;
            gameObject.SetActive(false);
        }

        public void UpdateBeam(Vector3 targetPosition, float length)
        {
            // While a sequence runs, its scale must not be overwritten, so target, length and
            // rotation all stay as they are until it finishes.
            if (!IsTweening)
            {
                var tf = transform;
                _targetPosition = targetPosition;
                var s = tf.localScale;
                s.z = length * beamScaleFactor;
                tf.localScale = s;
                MatchLength();
                _SetBeamRotation();
            }
        }

        private void Update()
        {
            // Each phase wraps back by one period, so with period 3 a phase of 3.02 becomes 0.02;
            // the absolute value lets a negative period wrap as well.
            _beamVelocity += Time.deltaTime;
            var t = Mathf.Abs(beamPeriod);
            if (_beamVelocity > t) _beamVelocity -= t;

            _smokeRotationVelocity += Time.deltaTime;
            t = Mathf.Abs(smokeRotationPeriod);
            if (_smokeRotationVelocity > t) _smokeRotationVelocity -= t;

            _smokeVelocity += Time.deltaTime;
            t = Mathf.Abs(smokePeriod);
            if (_smokeVelocity > t) _smokeVelocity -= t;

            _MoveBeamUvs();
            _MoveSmokeUvs();
        }

        private void _MoveBeamUvs()
        {
            // With beamPeriod 3 and phase 1.5, the offset is 0.5; a negative period gives a
            // negative offset, which scrolls the texture the other way.
            var t = _beamVelocity/beamPeriod;
            _beamMaterial.mainTextureOffset = new Vector2(0, t);
        }

        private void _MoveSmokeUvs()
        {
            var rotation = smoke.localRotation;
            var euler = rotation.eulerAngles;
            var t = _smokeRotationVelocity/smokeRotationPeriod;
            // The smoke makes one full turn per smokeRotationPeriod.
            euler.z = t*360;
            rotation.eulerAngles = euler;
            smoke.localRotation = rotation;

            t = _smokeVelocity/smokePeriod;
            _smokeMaterial.mainTextureOffset = new Vector2(0, t);
        }

        private void _SetBeamRotation()
        {
            // Using the direction to the camera as the up hint rolls the beam about its own axis
            // so that its up side faces the camera.
            var up = _cameraTransform.position - beam.position;
            beam.LookAt(_targetPosition, up);
        }

        private Sequence _Animate(float length, float time, TweenDelegate.TweenCallback onComplete,
            TweenDelegate.TweenCallback onUpdate)
        {
            var sq = new Sequence(new SequenceParms()
                    .OnComplete(onComplete)
                    .OnUpdate(onUpdate)
                );
            // Only z is animated; x and y keep their current values.
            var scale = transform.localScale;
            scale.z = length;
            sq.Append(HOTween.To(transform, time, new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutSine)));
            sq.Play();

            return sq;
        }

        private void MatchLength()
        {
            // Example: base tiling 0.5 and z scale 100 give tiling 50, so the texture repeats in
            // proportion to the beam length instead of stretching.
            var z = transform.localScale.z;

            var s = _smokeMaterial.mainTextureScale;
            s.y = z*_smokeOffset;
            _smokeMaterial.mainTextureScale = s;

            s = _beamMaterial.mainTextureScale;
            s.y = z*_beamOffset;
            _beamMaterial.mainTextureScale = s;
        }

        private void OnDisable()
        {
            // Stops a running tween when the object is deactivated, so no sequence keeps changing
            // the scale of a hidden beam.
            if (_scaleSequence != null) _scaleSequence.Kill();
            _scaleSequence = null;
        }
    }
}
