/*
 * Drives a laser beam object whose length is its local z scale. StartBeam shows the beam and
 * either tweens the length out or sets it at once. UpdateBeam re-aims and resizes the beam on each
 * call, but only while no tween is running. StopBeam tweens the length to zero and then hides the
 * object. Every tween comes from Appear as a single HOTween sequence stored in _sequence, and a
 * non-null _sequence means a tween currently owns the scale. The main camera's transform is
 * captured in Awake and used as the up reference when aiming.
 */
using Holoville.HOTween;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Simulation
{
    public class NanoBeamLaserGfx : MonoBehaviour
    {

        public Transform beam;
        /// <summary>
        /// Multiplier from the caller's scale to the beam's z scale; with 2.5, a scale of 4 gives z
        /// = 10.
        /// </summary>
        public float beamScaleFactor = 2.5f;

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
        }

        public bool IsTweening
        {
            get
            {
                return _sequence != null;
            }
        }

        public float MaxRange
        {
            get
            {
                return _maxBeamRange;
            }
            set
            {
                _maxBeamRange = value;
            }
        }

        private Vector3 _position;
        private Transform _weaponTransform;
        private bool _isActive;
        private Sequence _sequence;
        private float _maxBeamRange;

        private void Awake()
        {
            // The camera transform is used later as the up hint in UpdateBeamDirection.
            _weaponTransform = Camera.main.transform;
        }

        public void StartBeam(bool startTween, float scale, TweenDelegate.TweenCallback callback)
        {
            gameObject.SetActive(true);
            _isActive = true;
            if (startTween)
            {
                // Killing the previous sequence first keeps two tweens from writing localScale at
                // the same time.
                if (_sequence != null)
                {
                    _sequence.Kill();
                }
                // The duration is scale / MaxRange * 0.1, so a full-range beam takes 0.1 s; for
                // example, scale 50 with MaxRange 100 gives 0.05 s. MaxRange has to be set to a
                // non-zero value before a tweened start because it is the divisor.
                _sequence = Appear((scale * beamScaleFactor), (scale / MaxRange * 0.1f), () =>
                {
                    // _sequence is cleared before the callback runs, so UpdateBeam can resume and
                    // the callback may start a new tween.
                    _sequence = null;
                    callback();
                }, () =>
                {
                });
            }
            else
            {
                // Without a tween the length is set immediately, and the callback runs
                // synchronously before StartBeam returns.
                if (_sequence != null)
                {
                    _sequence.Kill();
                    _sequence = null;
                }
                var transform = this.transform;
                var localScale = transform.localScale;
                var ls = scale * beamScaleFactor;
                localScale.z = ls;
                transform.localScale = localScale;
                callback();
            }
        }

        public void StopBeam(bool startTween)
        {
            _isActive = false;
            if (startTween)
            {
                if (_sequence != null)
                {
                    _sequence.Kill();
                }
                // Shrinks z to zero over 0.1 s and deactivates the object only when the tween
                // completes, so the beam visibly retracts.
                _sequence = Appear(0, 0.1f, () =>
                {
                    _sequence = null;
                    gameObject.SetActive(false);
                }, () =>
                {
                });
            }
            else
            {
                if (_sequence != null)
                {
                    _sequence.Kill();
                }
                _sequence = null;
                gameObject.SetActive(false);
            }
        }

        public void UpdateBeam(Vector3 position, float scale)
        {
            // While a start or stop tween is running, position and length updates are ignored so
            // they don't fight the tween.
            if (_sequence == null)
            {
                var transform = this.transform;
                _position = position;
                var ls = scale * beamScaleFactor;
                var localScale = transform.localScale;
                localScale.z = ls;
                transform.localScale = localScale;
                UpdateBeamDirection();
            }
        }

        private void UpdateBeamDirection()
        {
            // LookAt takes this vector as its up hint, so the beam's up axis leans toward the
            // camera while its forward axis points at _position.
            var side = _weaponTransform.position - beam.position;
            beam.LookAt(_position, side);
        }

        private Sequence Appear(float scale, float time, TweenDelegate.TweenCallback onComplete, TweenDelegate.TweenCallback onUpdate)
        {
            // onUpdate is passed through to the sequence, but both callers supply an empty
            // delegate.
            var seq = new Sequence(new SequenceParms()
                            .OnComplete(onComplete)
                            .OnUpdate(onUpdate));

            var scaleVector3 = transform.localScale;
            // Only z is changed; x and y keep their current values.
            scaleVector3.z = scale;

            seq.Append(HOTween.To(transform, time, new TweenParms()
                                        .Prop("localScale", scaleVector3)
                        .Ease(EaseType.EaseOutSine)));

            seq.Play();
            return seq;
        }

        /// <summary>
        /// Kills a running tween when the object is disabled so it stops driving the scale.
        /// </summary>
        void OnDisable()
        {
            if (_sequence != null)
            {
                _sequence.Kill();
            }
            _sequence = null;
        }
    }
}
