/*
 * Shows the realignment cooldown and stays registered with the injected player engine for its
 * lifetime. It sets the remaining time on a label and plays a cooldown animation. While enabled,
 * Update waits for that animation to end, then plays the unlock sound once and disables itself
 * until PlayAnimation runs again.
 */
using UnityEngine;
using Svelto.IoC;

namespace Simulation
{
    public sealed class AlignmentRectifierCooldownView : MonoBehaviour
    {
        [Inject]
        internal PlayerEngine CooldownRegistry { private get; set; }

        public UILabel timerLabel;
        public AnimationClip coolDownAnimationClip;

        private Animation _animation;

        void Start()
        {
            _animation = GetComponentInChildren<Animation>();
            CooldownRegistry.Add(this);
        }

        void OnDestroy()
        {
            CooldownRegistry.Remove(this);
        }

        string errorCooldownActiveSound = "Play_error_cooldown";
        string unlockedSound = "Play_alignment_cooldown_unlocked";

        void Update()
        {
            // Also true on the first enabled frame if no cooldown is playing yet.
            if (!_animation.IsPlaying(coolDownAnimationClip.name))
            {
                Fabric.EventManager.Instance.PostEvent(unlockedSound, Fabric.EventAction.PlaySound);
                enabled = false;
            }
        }

        public void Hide()
        {
            if (_animation.IsPlaying(coolDownAnimationClip.name))
            {
                // The label is reset to 0 only when a running cooldown is cut short.
                SetTime(0);
                _animation.Stop();
            }
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetTime(float timer)
        {
            timerLabel.text = string.Format("{0}", timer);
        }

        public void PlayAnimation()
        {
            // Does nothing while the clip is already playing, so a running cooldown is not
            // restarted.
            if (!_animation.IsPlaying(coolDownAnimationClip.name))
            {
                _animation.Play(coolDownAnimationClip.name);
                enabled = true;
            }
        }

        public void PlayErrorCooldownActiveSound(string errorSound, string unlockSound)
        {
            // The stored names replace the defaults, so the next unlock in Update plays
            // unlockSound.
            errorCooldownActiveSound = errorSound;
            unlockedSound = unlockSound;
            Fabric.EventManager.Instance.PostEvent(errorCooldownActiveSound, Fabric.EventAction.PlaySound);
        }

        public float GetAnimationLength()
        {
            return coolDownAnimationClip.length;
        }
    }
}
