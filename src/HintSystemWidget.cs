/*
 * Animated popup that shows one hint at a time for the injected hint system. ShowHint sets the
 * text, plays the appear sounds and runs a coroutine. The coroutine plays the primary in clips,
 * then the secondary in clips, then starts a looping glow pulse and the hint's own sound, and
 * calls HideHint once the remaining duration has passed. HideHint stops the hint's sound, posts
 * the disappear sounds and runs the reverse transition, which ends with the panel off. ShowingHint
 * is true from panel on to panel off.
 */
using System.Collections;
using Holoville.HOTween;
using Svelto.IoC;
using UnityEngine;

public sealed class HintSystemWidget : MonoBehaviour
{
    public float HintDuration = 5f;
    [System.NonSerialized]
    public bool ShowingHint;
    public UILabel HintLabel;
    public UITexture GlowTexture;
    public Color StartingColour = Color.white;
    public Color PulseColour = Color.magenta;
    public float StartingBrightness = 1f;
    public float PulseBrightness = 1f;
    public float PulseDuration = 1f;
    public EaseType PulseEase = EaseType.EaseInOutSine;
    public GameObject panelGameObject;
    
    public string[] PrimaryAnimationsIn = new[] { "HintTitleIn" };
    public string[] PrimaryAnimationsOut = new[] { "HintTitleOut" };
    public string[] SecondaryAnimationsIn = new[] { "HintTextBlockIn" };
    public string[] SecondaryAnimationsOut = new[] { "HintTextBlockOut" };

    private Animation[] animations;
    private Tweener glowTween;
    private Hint currentHint;
    private IHintSystem _hintSystem;
    [Inject]
    internal IHintSystem HintSystem
    {
	    private get { return this._hintSystem; }
	    set { this._hintSystem = value; }
    }
    // Use this for initialization
    private void Start()
    {
        // Registers itself with the hint system.
        this.HintSystem.hintSystemWidget = this;
        animations = GetComponentsInChildren<Animation>();

        // Plays the out clips, then forces every state of every child Animation to its end, so the
        // widget starts in its hidden pose before the panel is switched off.
        PlayAndSkipToLastFrame(PrimaryAnimationsOut);
        PlayAndSkipToLastFrame(SecondaryAnimationsOut);

        foreach (var staticAnimation in animations)
        {
            foreach (AnimationState animationState in staticAnimation)
            {
                animationState.normalizedTime = 1f;
            }
        }

        this.panelGameObject.SetActive(false);
    }

    public void ShowHint(Hint hintToShow)
    {
        // Coroutines cannot start on an inactive object, so a hint arriving while the object is
        // inactive is dropped.
        if (!gameObject.activeInHierarchy)
            return;

        HintLabel.text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(hintToShow.DisplayText);
		this.currentHint = hintToShow;
		
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ToolTipAppear), 0);
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ToolTipEyeAppear), 0);
		
        StartCoroutine(ShowAndHideHint());
    }

    private IEnumerator ShowAndHideHint()
    {
        this.panelGameObject.SetActive(true);
        // Set before any PulseGlow call, because PulseGlow does nothing while this is false.
        ShowingHint = true;

        if (GlowTexture != null)
        {
            GlowTexture.color = StartingColour * StartingBrightness;
        }

        float waitTime = PlayAndSkipToLastFrame(PrimaryAnimationsIn);
        yield return new WaitForSeconds(waitTime);

        waitTime = PlayAndSkipToLastFrame(SecondaryAnimationsIn);
        yield return new WaitForSeconds(waitTime);

        PulseGlow(true);

        if (this.currentHint != null && !string.IsNullOrEmpty(this.currentHint.SoundEvent))
        {
            // play content sound event
            Fabric.EventManager.Instance.PostEvent(this.currentHint.SoundEvent, 0);
        }
        

        // Only the secondary clip time is subtracted: HintDuration 5 with a 1.2 second secondary
        // clip leaves 3.8 seconds, and a clip longer than 5 seconds leaves 0.
        yield return new WaitForSeconds(Mathf.Max(HintDuration - waitTime, 0));

        HideHint();
    }

    public void HideHint()
    {
    	if (this.currentHint != null && !string.IsNullOrEmpty(this.currentHint.SoundEvent))
        {
            // stop content sound event
            Fabric.EventManager.Instance.PostEvent(this.currentHint.SoundEvent, Fabric.EventAction.StopSound);
        }
        
        Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ToolTipDisappear), 0);
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ToolTipEyeDisappear), 0);
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ToolTipEyeAppear), (Fabric.EventAction)17);
		
        // Stopping first keeps a pending show coroutine from calling HideHint again or replaying
        // clips.
        StopAllCoroutines();
        StartCoroutine(HideAfterTransition());
    }

    private IEnumerator HideAfterTransition()
    {
        // Tweens the glow back to the starting colour, then plays the out clips in the reverse
        // order of the in clips.
        PulseGlow(false);
        float waitTime = PlayAndSkipToLastFrame(SecondaryAnimationsOut);
        yield return new WaitForSeconds(waitTime);

        waitTime = PlayAndSkipToLastFrame(PrimaryAnimationsOut);
        yield return new WaitForSeconds(waitTime);

        ShowingHint = false;

        StopAllCoroutines();
        this.panelGameObject.SetActive(false);
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Rewinds and plays each named clip on every child Animation that has it, and returns the
    /// longest clip length so callers wait for all of them. Clips of 0.5 and 0.8 seconds give 0.8,
    /// and finding none gives 0.
    /// </summary>
    private float PlayAndSkipToLastFrame(string[] animationNames)
    {
        var longestAnimationDuration = 0f;

        foreach (var animationName in animationNames)
        {
            foreach (var anim in animations)
            {
                var animation = anim.GetClip(animationName);
                if (animation != null)
                {
                    anim.Rewind();
                    anim.Play(animationName);
                    longestAnimationDuration = Mathf.Max(longestAnimationDuration, animation.length);
                }
            }
        }

        return longestAnimationDuration;
    }

    private void PulseGlow(bool forward)
    {
        if (GlowTexture != null && ShowingHint)
        {
            if (glowTween != null)
            {
                // Killing the old tween keeps two tweens from fighting over the colour.
                glowTween.Kill();
            }

            var targetColour = StartingColour * StartingBrightness;
            if (forward)
            {
                targetColour = PulseColour * PulseBrightness;
            }

            // On completion HOTween calls PulseGlow by name with the opposite direction, so the
            // glow swings between the two colours. The swinging stops once ShowingHint turns
            // false, because the next call then does nothing.
            glowTween = HOTween.To(GlowTexture, PulseDuration, new TweenParms()
                .Prop("color", targetColour)
                .Ease(PulseEase)
                .OnComplete(this.gameObject, "PulseGlow", !forward));
        }
    }
}
