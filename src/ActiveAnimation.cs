/*
 * Plays a legacy Animation or an Animator by stepping it by hand with NGUI's real-time delta, so
 * UI animations can run forward, backward or toggle, then fire finish callbacks and optionally
 * deactivate the object. The static Play overloads find or add this component on the animation's
 * GameObject, optionally activate it and refresh its child panels, clear onFinished, then call the
 * private Play, which picks the direction, sets state speeds and arms mNotify. Each Update
 * advances the playing states and clamps them at their ends. When nothing is left playing, Update
 * disables the component and, once per Play, runs onFinished and the legacy SendMessage receiver.
 * Because Play clears onFinished, listeners must be added after it returns.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Internal script used to play animations.
/// </summary>

[AddComponentMenu("NGUI/Internal/Active Animation")]
public class ActiveAnimation : MonoBehaviour
{
	/// <summary>
	/// Set only while finish callbacks run, so a listener can read which animation finished; while
	/// it is non-null, any other animation reaching its end skips its callbacks.
	/// </summary>
	static public ActiveAnimation current;

	/// <summary>
	/// Legacy receiver that gets a SendMessage on finish; Start clears it and callWhenFinished when
	/// onFinished already holds valid delegates, so only one mechanism fires.
	/// </summary>
	[HideInInspector] public GameObject eventReceiver;
	[HideInInspector] public string callWhenFinished;

	Animation mAnim;
	/// <summary>
	/// Starts as Toggle, so the first toggled Play resolves to Forward.
	/// </summary>
	AnimationOrTween.Direction mLastDirection = AnimationOrTween.Direction.Toggle;
	/// <summary>
	/// Cast from the DisableCondition passed to Play; the Toggle value means the object is never
	/// deactivated on finish.
	/// </summary>
	AnimationOrTween.Direction mDisableDirection = AnimationOrTween.Direction.Toggle;
	/// <summary>
	/// Armed by every private Play and consumed by the first Update that finds playback over, so
	/// callbacks fire once per Play.
	/// </summary>
	bool mNotify = false;
	Animator mAnimator;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>
	/// Used only on the Animator path, to restart or skip replaying the same state.
	/// </summary>
	string mClip = string.Empty;

	/// <summary>
	/// Normalized time of layer 0, clamped so the end checks below can compare exactly; a looping
	/// state at 1.3 reads as 1.
	/// </summary>
	float animationTime { get { return Mathf.Clamp01(mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime); } }

	/// <summary>
	/// The Animator path is done at 0 when reversing and at 1 otherwise. The legacy path counts a
	/// state only while it is playing and short of the end for the current direction; with Toggle,
	/// any playing state counts.
	/// </summary>
	public bool isPlaying
	{
		get
		{
			if (mAnim == null)
			{
				if (mAnimator != null)
				{
					if (mLastDirection == AnimationOrTween.Direction.Reverse)
					{
						if (animationTime == 0f) return false;
					}
					else if (animationTime == 1f) return false;
					return true;
				}
				return false;
			}

			foreach (AnimationState state in mAnim)
			{
				if (!mAnim.IsPlaying(state.name)) continue;

				if (mLastDirection == AnimationOrTween.Direction.Forward)
				{
					if (state.time < state.length) return true;
				}
				else if (mLastDirection == AnimationOrTween.Direction.Reverse)
				{
					if (state.time > 0f) return true;
				}
				else return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Immediately finish playback of the active animation.
	/// </summary>

	public void Finish ()
	{
		// Jumps every state to the end of the current direction and samples so the pose shows at
		// once; a Toggle direction leaves the times unchanged.
		if (mAnim != null)
		{
			foreach (AnimationState state in mAnim)
			{
				if (mLastDirection == AnimationOrTween.Direction.Forward) state.time = state.length;
				else if (mLastDirection == AnimationOrTween.Direction.Reverse) state.time = 0f;
			}
			mAnim.Sample();
		}
		else if (mAnimator != null)
		{
			// The Animator jumps to 1 only for Forward; any other direction lands at 0.
			mAnimator.Play(mClip, 0, mLastDirection == AnimationOrTween.Direction.Forward ? 1f : 0f);
		}
	}

	/// <summary>
	/// Reset the animation back to its starting point.
	/// </summary>

	public void Reset ()
	{
		// Moves states to the start of the current direction: the length when reversing, 0 when
		// going forward. The legacy branch does not sample, so the pose changes on the next
		// sample.
		if (mAnim != null)
		{
			foreach (AnimationState state in mAnim)
			{
				if (mLastDirection == AnimationOrTween.Direction.Reverse) state.time = state.length;
				else if (mLastDirection == AnimationOrTween.Direction.Forward) state.time = 0f;
			}
		}
		else if (mAnimator != null)
		{
			mAnimator.Play(mClip, 0, mLastDirection == AnimationOrTween.Direction.Reverse ? 1f : 0f);
		}
	}

	void Start ()
	{
		// Both callback mechanisms are allowed only when onFinished has no valid delegate.
		if (eventReceiver != null && EventDelegate.IsValid(onFinished))
		{
			eventReceiver = null;
			callWhenFinished = null;
		}
	}

	void Update ()
	{
		float delta = RealTime.deltaTime;
		// A zero delta skips the whole frame, including the finish check, which waits for a later
		// frame.
		if (delta == 0f) return;

		if (mAnimator != null)
		{
			// The Animator is stepped manually with a signed delta, so reversing runs it backward;
			// once it has reached its end, both it and this component are disabled before the
			// finish handling below.
			mAnimator.Update(mLastDirection == AnimationOrTween.Direction.Reverse ? -delta : delta);
			if (isPlaying) return;
			mAnimator.enabled = false;
			enabled = false;
		}
		else if (mAnim != null)
		{
			bool playing = false;

			foreach (AnimationState state in mAnim)
			{
				if (!mAnim.IsPlaying(state.name)) continue;

				// The sign of movement comes from the speed that Play gave the state. At speed -1,
				// delta 0.02 and time 0.01, time becomes -0.01, is clamped to 0 and the state
				// stops counting as playing.
				float movement = state.speed * delta;
				state.time += movement;

				if (movement < 0f)
				{
					if (state.time > 0f) { playing = true; }
					else { state.time = 0f; }
				}
				else
				{
					if (state.time < state.length) { playing = true; }
					else { state.time = state.length; }
				}
			}

			// Play disabled the Animation component, so the new times take effect only through
			// this Sample.
			mAnim.Sample();
			
			if (playing) return;
			enabled = false;
		}
		else
		{
			// No animation component present -- just remain disabled
			enabled = false;
			// Returns before the notify block, so no callbacks fire without an animation.
			return;
		}
		
		// After callbacks, the object is deactivated when a disable direction was given and it
		// equals the direction that just finished.
		if (mNotify)
		{
			mNotify = false;
			
			if (current == null)
			{
				current = this;
				
				// Notify the script that's listening
				EventDelegate.Execute(onFinished);

				// Send a message to the external event receiver
				if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				{
					eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
				}

				current = null;
			}

			// Auto-disable the animation if it's not looping
			if (mDisableDirection != AnimationOrTween.Direction.Toggle && mLastDirection == mDisableDirection)
				NGUITools.SetActive(gameObject, false);
		}
	}

	/// <summary>
	/// Play the specified animation clip with the specified direction.
	/// </summary>

	void Play (string clipName, AnimationOrTween.Direction playDirection)
	{
		// Toggle flips the last direction; anything other than a previous Forward becomes Forward.
		if (playDirection == AnimationOrTween.Direction.Toggle)
			playDirection = (mLastDirection != AnimationOrTween.Direction.Forward) ?
				AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;

		if (mAnim != null)
		{
			enabled = true;
			// Disabling the Animation stops Unity from advancing it, leaving Update to drive the
			// time with real-time deltas.
			mAnim.enabled = false;

			bool noName = string.IsNullOrEmpty(clipName);

			if (noName)
			{
				// Play is called only when not already playing, so reversing mid-way keeps the
				// current time instead of restarting.
				if (!mAnim.isPlaying) mAnim.Play();
			}
			else
			{
				if (!mAnim.IsPlaying(clipName)) mAnim.Play(clipName);
			}

			foreach (AnimationState state in mAnim)
			{
				// An empty clip name adjusts every state, not just one clip.
				if (string.IsNullOrEmpty(clipName) || state.name == clipName)
				{
					float speed = Mathf.Abs(state.speed);
					// The direction's integer value scales the speed magnitude; Update treats a
					// negative result as running backward.
					state.speed = speed * (int)playDirection;

					// A state at the far end is rewound so it has room to move: reversing from 0
					// with length 0.5 starts at 0.5, and going forward from 0.5 starts at 0.
					if (playDirection == AnimationOrTween.Direction.Reverse && state.time == 0f)
					{
						state.time = state.length;
					}
					else if (playDirection == AnimationOrTween.Direction.Forward && state.time == state.length)
					{
						state.time = 0f;
					}
				}
			}
			
			mLastDirection = playDirection;
			mNotify = true;
			mAnim.Sample();
		}
		else if (mAnimator != null)
		{
			// Already playing this animation with the right direction
			if (enabled && isPlaying && mClip == clipName)
			{
				mLastDirection = playDirection;
				return;
			}

			enabled = true;
			mNotify = true;
			mLastDirection = playDirection;
			mClip = clipName;
			// Starts at 0 for Forward and at 1 otherwise; Toggle was already resolved above.
			mAnimator.Play(mClip, 0, (playDirection == AnimationOrTween.Direction.Forward) ? 0f : 1f);
		}
	}

	/// <summary>
	/// Play the specified animation and set the appropriate event callbacks.
	/// </summary>

	static public ActiveAnimation Play (Animation anim, string clipName, AnimationOrTween.Direction playDirection,
		AnimationOrTween.EnableCondition enableBeforePlay, AnimationOrTween.DisableCondition disableCondition)
	{
		// An inactive object makes Play return null unless EnableThenPlay is given, in which case
		// the object is activated and its child panels refreshed first.
		if (!NGUITools.GetActive(anim.gameObject))
		{
			if (enableBeforePlay != AnimationOrTween.EnableCondition.EnableThenPlay) return null;

			// No need to enable and sample the animation -- it will happen automatically
			NGUITools.SetActive(anim.gameObject, true);

			// Ensure that we have panels refreshed
			var panels = anim.gameObject.GetComponentsInChildren<UIPanel>();
			for (int b = 0, bc = panels.Length; b < bc; ++b)
				panels[b].Refresh();
		}

		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		// An existing ActiveAnimation is reused, so its direction and clip state carry over
		// between calls.
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		aa.mAnim = anim;
		aa.mDisableDirection = (AnimationOrTween.Direction)disableCondition;
		// Listeners from earlier plays are dropped on every call.
		aa.onFinished.Clear();
		aa.Play(clipName, playDirection);

		// Sampling right away shows the starting pose on the same frame, before the first Update.
		if (aa.mAnim != null) aa.mAnim.Sample();
		else if (aa.mAnimator != null) aa.mAnimator.Update(0f);
		return aa;
	}

	/// <summary>
	/// Play the specified animation.
	/// </summary>

	static public ActiveAnimation Play (Animation anim, string clipName, AnimationOrTween.Direction playDirection)
	{
		// Plays without activating the object or deactivating it at the end.
		return Play(anim, clipName, playDirection, 
			AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
	}

	/// <summary>
	/// Play the specified animation without changing the 'enabled' state of the game objects.
	/// </summary>

	static public ActiveAnimation Play (Animation anim, AnimationOrTween.Direction playDirection)
	{
		// A null clip name makes the private Play drive every state.
		return Play(anim, null, playDirection, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
	}

	/// <summary>
	/// Play the specified animation and set the appropriate event callbacks.
	/// </summary>

	static public ActiveAnimation Play (Animator anim, string clipName, AnimationOrTween.Direction playDirection,
		AnimationOrTween.EnableCondition enableBeforePlay, AnimationOrTween.DisableCondition disableCondition)
	{
		// IgnoreDisabledState skips the activity check, so an Animator on an inactive object is
		// still set up.
		if (enableBeforePlay != AnimationOrTween.EnableCondition.IgnoreDisabledState
			&& !NGUITools.GetActive(anim.gameObject))
		{
			if (enableBeforePlay != AnimationOrTween.EnableCondition.EnableThenPlay) return null;

			// No need to enable and sample the animation -- it will happen automatically
			NGUITools.SetActive(anim.gameObject, true);

			// Ensure that we have panels refreshed
			var panels = anim.gameObject.GetComponentsInChildren<UIPanel>();
			for (int b = 0, bc = panels.Length; b < bc; ++b)
				panels[b].Refresh();
		}

		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		aa.mAnimator = anim;
		aa.mDisableDirection = (AnimationOrTween.Direction)disableCondition;
		aa.onFinished.Clear();
		aa.Play(clipName, playDirection);

		if (aa.mAnim != null) aa.mAnim.Sample();
		else if (aa.mAnimator != null) aa.mAnimator.Update(0f);
		return aa;
	}
}
