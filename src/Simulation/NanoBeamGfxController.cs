/*
 * Coordinates two beam visuals, a normal beam and an attacking beam, along with one impact
 * particle effect, two muzzle flashes and Fabric sound events. BeginBeam shows whichever beam the
 * first hit state calls for. Later calls to ApplyBeam switch beams and move the impact effect, and
 * StopBeam or Deactivate end the beam with or without animation. The attacking beam is chosen
 * whenever a hit is happening and it is not on ground. At most one impact effect and one impact
 * loop sound play at a time, tracked in shared fields that _EnableParticle, _StopParticle and
 * _StartParticleLoopSounds keep in step.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Simulation
{
    public class NanoBeamGfxController : MonoBehaviour
    {
        public NanoBeamLaserGfx NormalBeam;
        public NanoBeamGfx AttackingBeam;

        /// <summary>
        /// Supplies the Fabric event names used for every sound posted here.
        /// </summary>
        private BeamEffects _effects;
        /// <summary>
        /// The single impact effect currently playing, or null; _EnableParticle only ever sets it
        /// to one of the effect objects below.
        /// </summary>
        private GameObject _currentEffect;
        private GameObject _healingEffect;
        private GameObject _attackingEffect;
        private GameObject _protoniumEffect;
        private GameObject _dustImpactEffect;
        private GameObject _hitSelfEffect;
        private GameObject _fusionShieldEffect;
        private GameObject _muzzleFlash;
        private GameObject _muzzleFlashAttack;

        /// <summary>
        /// Object and event name of the impact loop sound currently playing; the object is null
        /// when none is playing, which lets _StartParticleLoopSounds start a new one.
        /// </summary>
        private GameObject _hittingObject;
        private string _currentAudio;

        public GameObject HealingEffect { set { _healingEffect = value; } }
        public GameObject AttackingEffect { set { _attackingEffect = value; } }
        public GameObject ProtoniumEffect { set { _protoniumEffect = value; } }
        public GameObject DustImpactEffect { set { _dustImpactEffect = value; } }
        public GameObject HitSelfEffect { set { _hitSelfEffect = value; } }
        public GameObject FusionShieldEffect { set { _fusionShieldEffect = value; } }
        public GameObject MuzzleFlash { set { _muzzleFlash = value; } }
        public GameObject MuzzleFlashAttack { set { _muzzleFlashAttack = value; } }

        public BeamEffects Effects { get { return _effects; } set { _effects = value; } }

        public float MaxRange
        {
            set
            {
                NormalBeam.MaxRange = value;
                AttackingBeam.MaxRange = value;
            }
        }

        private void Start()
        {
            // Both beams start hidden until BeginBeam shows one.
            NormalBeam.gameObject.SetActive(false);
            AttackingBeam.gameObject.SetActive(false);
        }

        internal void ApplyBeam(Vector3 targetPosition, float length, BeamHitState request, Vector3 rayDirection)
        {
            // Example: a hit on a block gives true, while a hit on ground or no hit gives false.
            // The two branches below only run when this result disagrees with which beam is
            // active, so an unchanged state falls straight through to the update block.
            var SwitchStates = request.IsHitHappening && !request.IsHittingGround;
            if (SwitchStates && !AttackingBeam.IsActive)
            {
                // The impact effect is set up only after the attacking beam has finished growing,
                // and the normal beam is hidden at that same moment rather than right away.
                AttackingBeam.StartBeam(true, length,
                    delegate
                    {
                        _SetupEffect(request.IsHitHappening, request.IsHitToHeal, request.IsHittingGround,
                            request.IsHittingSelf, request.hitType);
                        _SetupRaycastParticle(targetPosition, rayDirection);
                        NormalBeam.StopBeam(false);
                    });
                // Muzzle flashes and loop sounds switch at once, not after the tween.
                _muzzleFlashAttack.SetActive(true);
                _muzzleFlashAttack.particleSystem.Play(true);
                _muzzleFlash.SetActive(false);
                _muzzleFlash.particleSystem.Stop(true);
                Fabric.EventManager.Instance.PostEvent(_effects.DisruptorStart, Fabric.EventAction.PlaySound, null,
                    gameObject);
                Fabric.EventManager.Instance.PostEvent(_effects.DisruptorLoop, Fabric.EventAction.PlaySound, null,
                    gameObject);
                Fabric.EventManager.Instance.PostEvent(_effects.LaserLoop, Fabric.EventAction.StopSound, null,
                    gameObject);
            }
            else if (!SwitchStates && AttackingBeam.IsActive)
            {
                // The shrink tween keeps AttackingBeam.IsTweening true, so the update block below
                // waits until it has finished.
                AttackingBeam.StopBeam(true);
                NormalBeam.StartBeam(false, length,
                    delegate
                    {
                        _SetupEffect(request.IsHitHappening, request.IsHitToHeal, request.IsHittingGround,
                            request.IsHittingSelf, request.hitType);
                        _SetupRaycastParticle(targetPosition, rayDirection);
                    });
                _muzzleFlashAttack.SetActive(false);
                _muzzleFlashAttack.particleSystem.Stop(true);
                _muzzleFlash.SetActive(true);
                _muzzleFlash.particleSystem.Play(true);
                Fabric.EventManager.Instance.PostEvent(_effects.DisruptorEnd, Fabric.EventAction.PlaySound, null,
                    gameObject);
                Fabric.EventManager.Instance.PostEvent(_effects.DisruptorLoop, Fabric.EventAction.StopSound, null,
                    gameObject);
                Fabric.EventManager.Instance.PostEvent(_effects.LaserLoop, Fabric.EventAction.PlaySound, null,
                    gameObject);
            }

            // Tracking is skipped while either beam is still growing or shrinking; beam positions
            // and the impact effect resume with the first call after the tween ends.
            if (!AttackingBeam.IsTweening && !NormalBeam.IsTweening)
            {
                if (NormalBeam.IsActive)
                    NormalBeam.UpdateBeam(targetPosition, length);
                if (AttackingBeam.IsActive)
                    AttackingBeam.UpdateBeam(targetPosition, length);

                _SetupEffect(request.IsHitHappening, request.IsHitToHeal, request.IsHittingGround,
                    request.IsHittingSelf, request.hitType);
                _SetupRaycastParticle(targetPosition, rayDirection);
            }
        }

        internal void BeginBeam(Vector3 targetPosition, float length, BeamHitState request,
            Vector3 rayDirection)
        {
            // Both branches pass true as the first StartBeam argument, and each hands over a
            // callback that sets up the impact effect.
            var isAttack = true;
            // This is the same test as in ApplyBeam, so a later ApplyBeam with the same hit state
            // leaves the chosen beam in place.
            var activateAttack = request.IsHitHappening && !request.IsHittingGround;
            if (activateAttack)
            {
                AttackingBeam.StartBeam(isAttack, length,
                    delegate
                    {
                        _SetupEffect(request.IsHitHappening, request.IsHitToHeal, request.IsHittingGround,
                            request.IsHittingSelf, request.hitType);
                        _SetupRaycastParticle(targetPosition, rayDirection);
                    });
                Fabric.EventManager.Instance.PostEvent(_effects.DisruptorStart, Fabric.EventAction.PlaySound, null,
                    gameObject);
                Fabric.EventManager.Instance.PostEvent(_effects.DisruptorLoop, Fabric.EventAction.PlaySound, null,
                    gameObject);
                _muzzleFlashAttack.SetActive(true);
                _muzzleFlashAttack.particleSystem.Play(true);
            }
            else
            {
                NormalBeam.StartBeam(isAttack, length,
                    delegate
                    {
                        _SetupEffect(request.IsHitHappening, request.IsHitToHeal, request.IsHittingGround,
                            request.IsHittingSelf, request.hitType);
                        _SetupRaycastParticle(targetPosition, rayDirection);
                    });
                Fabric.EventManager.Instance.PostEvent(_effects.LaserLoop, Fabric.EventAction.PlaySound, null,
                    gameObject);
                Fabric.EventManager.Instance.PostEvent(_effects.LaserStart, Fabric.EventAction.PlaySound, null,
                    gameObject);
                _muzzleFlash.SetActive(true);
                _muzzleFlash.particleSystem.Play(true);
            }
        }

        public void StopBeam()
        {
            // The impact effect and its loop sound stop at once, while the active beams shrink
            // with animation.
            _StopParticle(_currentEffect);
            // The IsActive checks limit end sounds and flash changes to beams that are actually
            // showing; because a stopping NanoBeamGfx reports inactive at once, a second call
            // posts no second DisruptorEnd.
            if (AttackingBeam.IsActive)
            {
                AttackingBeam.StopBeam(true);
                Fabric.EventManager.Instance.PostEvent(_effects.DisruptorEnd, Fabric.EventAction.PlaySound, null,
                    gameObject);
                Fabric.EventManager.Instance.PostEvent(_effects.DisruptorLoop, Fabric.EventAction.StopSound, null,
                    gameObject);
                _muzzleFlashAttack.SetActive(false);
                _muzzleFlashAttack.particleSystem.Stop(true);
            }
            if (NormalBeam.IsActive)
            {
                NormalBeam.StopBeam(true);
                Fabric.EventManager.Instance.PostEvent(_effects.LaserLoop, Fabric.EventAction.StopSound, null,
                    gameObject);
                Fabric.EventManager.Instance.PostEvent(_effects.LaserEnd, Fabric.EventAction.PlaySound, null,
                    gameObject);
                _muzzleFlash.SetActive(false);
                _muzzleFlash.particleSystem.Stop(true);
            }
        }

        private void _EnableParticle(GameObject particle)
        {
            // Calling again with the effect already playing does nothing, so the effect and its
            // loop sound keep running across calls.
            if (_currentEffect != particle)
            {
                // Stopping the old effect first also stops its loop sound, so the new effect can
                // start its own.
                _StopParticle(_currentEffect);
                _currentEffect = particle;
                particle.SetActive(true);
                particle.particleSystem.Play(true);
            }
        }

        private void _StopParticle(GameObject particle)
        {
            // The loop sound stops whichever particle is passed, and it is stopped on the same
            // object it was started on.
            if (_hittingObject != null)
            {
                Fabric.EventManager.Instance.PostEvent(_currentAudio, Fabric.EventAction.StopSound, null,
                    _hittingObject);
                _hittingObject = null;
            }
            // _currentEffect is cleared only when the given particle was still active.
            if (particle != null && particle.activeSelf)
            {
                particle.particleSystem.Stop(true);
                particle.particleSystem.Clear(true);
                particle.SetActive(false);
                _currentEffect = null;
            }
        }

        private void _SetupEffect(bool isHittingObject, bool isHittingHealth, bool isHittingGround, bool isHittingSelf,
            TargetType targetType)
        {
            // Priority order is ground, then an object hit, then a self hit, and otherwise no
            // effect. Example: a hit on a TeamBase gives the protonium effect whether or not it
            // heals, while any other object picks the healing or attacking effect by
            // isHittingHealth, and object hits start no loop sound.
            if (isHittingGround)
            {
                _EnableParticle(_hitSelfEffect);
                _StartParticleLoopSounds(_hitSelfEffect, _effects.AudioHitGround);
            }
            else if (isHittingObject)
            {
                if (targetType == TargetType.TeamBase || targetType == TargetType.FusionTower)
                    _EnableParticle(_protoniumEffect);
                else
                    _EnableParticle(isHittingHealth ? _healingEffect : _attackingEffect);
            }
            else if (isHittingSelf)
            {
                if (targetType == TargetType.FusionShield)
                {
                    _EnableParticle(_fusionShieldEffect);
                    _StartParticleLoopSounds(_fusionShieldEffect, _effects.AudioHitFusionShield);
                }
                else
                {
                    _EnableParticle(_dustImpactEffect);
                    _StartParticleLoopSounds(_dustImpactEffect, _effects.AudioHitGround);
                }
            }
            else
                _StopParticle(_currentEffect);
        }

        private void _StartParticleLoopSounds(GameObject hittingObject, string hitSound)
        {
            // Only one impact loop plays at a time; while one is recorded, later requests are
            // ignored until _StopParticle clears it.
            if (_hittingObject == null)
            {
                _hittingObject = hittingObject;
                Fabric.EventManager.Instance.PostEvent(hitSound, Fabric.EventAction.PlaySound, null, _hittingObject);
                _currentAudio = hitSound;
            }
        }

        private void _SetupRaycastParticle(Vector3 targetPosition, Vector3 rayDirection)
        {
            // With no effect playing, there is nothing to place.
            if (_currentEffect != null)
            {
                // The effect sits at the hit point, facing along the ray.
                var effectRotation = Quaternion.LookRotation(rayDirection);
                _currentEffect.transform.position = targetPosition;
                _currentEffect.transform.rotation = effectRotation;
            }
        }

        public void Deactivate()
        {
            // Shuts everything down immediately, without tweens.
            AttackingBeam.StopBeam(false);
            _muzzleFlashAttack.SetActive(false);
            _muzzleFlashAttack.particleSystem.Stop(true);
            NormalBeam.StopBeam(false);
            _muzzleFlash.SetActive(false);
            _muzzleFlash.particleSystem.Stop(true);
            // Particle and sound cleanup run only when a Fabric EventManager instance exists; the
            // beams and muzzle flashes above are shut down either way.
            if (Fabric.EventManager.Instance != null)
            {
                _StopParticle(_currentEffect);
                Fabric.EventManager.Instance.PostEvent(_effects.DisruptorLoop, Fabric.EventAction.StopSound, null,
                    gameObject);
                Fabric.EventManager.Instance.PostEvent(_effects.LaserLoop, Fabric.EventAction.StopSound, null,
                    gameObject);
                if (_hittingObject != null)
                {
                    Fabric.EventManager.Instance.PostEvent(_effects.AudioHitGround, Fabric.EventAction.StopSound, null,
                        _hittingObject);
                    _hittingObject = null;
                }
            }
        }
    }
}
