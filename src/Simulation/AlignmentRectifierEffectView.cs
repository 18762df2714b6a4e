/*
 * Plays a pooled realignment effect. Play stores timings and sound names from the data and starts
 * the particles and the intro sound. Update then steps a state machine on elapsed time: it starts
 * the loop sound, plays the outro, stops the loop, and returns the object to the pool once the
 * outro has ended. Stop cuts all three sounds and returns the object at once. Components are
 * cached on the first enable, so a reused instance keeps them.
 */
using UnityEngine;

namespace Simulation
{
    public sealed class AlignmentRectifierEffectView : MonoBehaviour
    {
        private float _outroStartTime;
        private float _stopLoopSoundTime;
        private float _loopSoundStartDelay;
        private string _introSound;
        private string _loopSound;
        private string _outroSound;
        /// <summary>
        /// Size the particles are currently scaled for, starting as the x extent of the first child
        /// mesh renderer's bounds.
        /// </summary>
        private float _particleMaxSize;
        private AlignmentRectifierParticleScaler[] _particleScalers;
        private ParticleSystem _particleSystem;
        private GameObjectPool _objectPool;
        private bool _isInitialized;
        
        /// <summary>
        /// Seconds since Play, compared with the timing fields.
        /// </summary>
        private float _time;

        private enum EffectState
        {
            NotRunning,
            IntroSound,
            OutroSound,
            LoopSound,
            LoopSoundStopped
        }
        
        /// <summary>
        /// Starts as NotRunning, so Update does nothing until Play.
        /// </summary>
        private EffectState _currentState;

        void OnEnable()
        {
            if (!_isInitialized)
            {
                var meshRenderers = GetComponentsInChildren<MeshRenderer>(true);
                _particleSystem = GetComponent<ParticleSystem>();
                // Takes the first mesh renderer found, inactive children included, as the starting
                // size.
                _particleMaxSize = meshRenderers[0].bounds.extents.x;
                _particleScalers = GetComponentsInChildren<AlignmentRectifierParticleScaler>(true);
                _isInitialized = true;
            }
        }

        void OnDestroy()
        {
            _objectPool = null;
        }

        void Update()
        {        
            _time += Time.deltaTime;

            switch (_currentState)
            {
                case EffectState.NotRunning:
                    break;
                // States go IntroSound, OutroSound, LoopSound, LoopSoundStopped, one step per
                // frame at most. Each case posts the next sound when its time is reached: with
                // delay 0.5, outro 2 and stop 3, the loop starts at 0.5 s, the outro at 2 s and
                // the loop stops at 3 s.
                case EffectState.IntroSound:
                    if (_time >= _loopSoundStartDelay)
                    {
                        Fabric.EventManager.Instance.PostEvent(_loopSound, Fabric.EventAction.PlaySound, null, gameObject);
                        _currentState = EffectState.OutroSound;
                    }
                    break;
                case EffectState.OutroSound:
                    if (_time >= _outroStartTime)
                    {
                        Fabric.EventManager.Instance.PostEvent(_outroSound, Fabric.EventAction.PlaySound, null, gameObject);
                        _currentState = EffectState.LoopSound;
                    }
                    break;
                case EffectState.LoopSound:
                    if (_time >= _stopLoopSoundTime)
                    {
                        Fabric.EventManager.Instance.PostEvent(_loopSound, Fabric.EventAction.StopSound, null, gameObject);
                        _currentState = EffectState.LoopSoundStopped;
                    }
                    break;
                case EffectState.LoopSoundStopped:
                    // Waits until the outro event is no longer active on this object before
                    // returning it to the pool.
                    if (!Fabric.EventManager.Instance.IsEventActive(_outroSound, gameObject))
                    {
                        _currentState = EffectState.NotRunning;
                        Recycle();
                    }
                    break;
            }
        }

        public void SetSize(float size)
        {
            // Scales relative to the current size, then stores the new size: from 2, SetSize(4)
            // scales by 2, and a following SetSize(2) scales by 0.5.
            var scaleSize = size/_particleMaxSize;

            for (var i = 0; i < _particleScalers.Length; i++)
                _particleScalers[i].ScaleSize(scaleSize);

            _particleMaxSize = size;
        }

        public void Stop()
        {
            // Never played or already finished: there are no sounds to stop and no return to the
            // pool.
            if (_currentState == EffectState.NotRunning)
                return;

            Fabric.EventManager.Instance.PostEvent(_loopSound, Fabric.EventAction.StopSound, null, gameObject);
            Fabric.EventManager.Instance.PostEvent(_outroSound, Fabric.EventAction.StopSound, null, gameObject);
            Fabric.EventManager.Instance.PostEvent(_introSound, Fabric.EventAction.StopSound, null, gameObject);
            _currentState = EffectState.NotRunning;
            Recycle();
        }

        public void Play(GameObjectPool objectPool, AlignmentRectifierData alignmentRectifierData)
        {
            _outroStartTime = alignmentRectifierData.outroStartTime;
            _stopLoopSoundTime = alignmentRectifierData.loopSoundStopTime;
            _loopSoundStartDelay = alignmentRectifierData.loopSoundStartDelay;
            _introSound = alignmentRectifierData.audioIntroEffect;
            _loopSound = alignmentRectifierData.audioLoopEffect;
            _outroSound = alignmentRectifierData.audioOutroEffect;

            // Kept for Recycle, which both Update and Stop use to return the object.
            _objectPool = objectPool;
            _particleSystem.Play();
            // Resets elapsed time so each play's timings count from this call.
            _time = 0;

            Fabric.EventManager.Instance.PostEvent(_introSound, Fabric.EventAction.PlaySound, null, gameObject);
            _currentState = EffectState.IntroSound;
        }

        private void Recycle()
        {
            // Detached from any parent before it goes back to the pool.
            gameObject.transform.parent = null;
            _objectPool.Recycle(gameObject);
        }
    }
}
