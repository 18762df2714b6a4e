/*
 * Animates an overclock bar made of a highlight sprite with a foreground sprite trailing behind
 * it, plus a level label and an awarded-cycles label. A three-state machine runs in Update. Idle
 * eases the highlight toward the latest percentage and, after a delay, eases the foreground behind
 * it. LevelingUp fills the highlight to 1, then plays the sound and animation and switches to
 * Updating. Updating eases both bars back to the starting fill and returns to Idle once the
 * highlight arrives and the level-up animation has finished. UpdateClockCycles and LevelUp only
 * record targets and times.
 */
using Svelto.IoC;
using UnityEngine;
using Fabric;

namespace Simulation
{
	public class OverclockLevelView : MonoBehaviour
	{
		public	UISprite 	overclockerBarForeground;
		public	UISprite 	overclockerBarHighlight;
		public	UILabel 	overclockLevelLabel;
		public	UILabel		awardedclockCyclesLabel;
		public	string		awardedclockCyclesAnimationName;
		public	string		levelUpAnimationName;
		public  GameObject  classicModeGui;
		public  GameObject  normalModeGui;

		public	float   	overclockForegroundSpeedInSeconds   = 5.0f;
		public	float 		overclockHighlightSpeedInSeconds	= 1.0f;
		public	float 		overclockForegroundDelaySeconds		= 2.0f;
		public	string		levelUpSoundName					= "OverclockLevelUp";
		
		/// <summary>
		/// Passed as the first argument to both ValueSmoother instances, alongside their speed
		/// limits.
		/// </summary>
		private	float		defaultAnimationDuration	= 35.0f;
		/// <summary>
		/// Holds a time on the lastUpdateTime clock after which the foreground may start easing; a
		/// negative value means no move is pending.
		/// </summary>
		private	float		defaultOverclockerSpeed		= -1.0f;
		/// <summary>
		/// Sum of rounded cycle awards not yet shown; both -1 and 0 mean there is nothing to show.
		/// </summary>
		private int 		addedOverclockCycles		= -1;
			
		private	float		overclockerForegroundSpeed;
		private	float		overclockerHighlightSpeed;		
		private	float		startingFill;
		private	float		overclockerUpdate;
		/// <summary>
		/// The gap between the foreground and highlight fills at start. It is kept as a fixed
		/// offset, so a foreground target is always the highlight target plus this value.
		/// </summary>
		private	float		overclockerSpeedBonus;
		
		private	ValueSmoother	overclockForegroundEaser;
		private	ValueSmoother	highlightEaser;	
		
		/// <summary>
		/// Seconds since this view's first Update, summed from deltaTime; this is the clock used
		/// for the foreground delay.
		/// </summary>
		private float		lastUpdateTime;

		private State		state;
		enum State
		{
			Idle,
			LevelingUp,
			Updating
		};
		
		private Animation 	animations;
		private string		cachedAwardedClockCyclesText;
		private	string		levelText;
		
        [Inject]
        internal OverclockViewBase OverclockService { private get; set; }

		void Start ()
		{
			cachedAwardedClockCyclesText = awardedclockCyclesLabel.text;
			animations	= gameObject.GetComponent<Animation>();
			
			// Speeds are the inverse of the configured seconds, so 5 s becomes 0.2 and 1 s becomes
			// 1.0.
			overclockerForegroundSpeed = 1.0f / overclockForegroundSpeedInSeconds;
			overclockerHighlightSpeed = 1.0f / overclockHighlightSpeedInSeconds;
			// The starting highlight fill becomes the zero point of the bar, and percentages map
			// onto the range from it up to 1.
			startingFill = overclockerBarHighlight.fillAmount;
			overclockerSpeedBonus = overclockerBarForeground.fillAmount - overclockerBarHighlight.fillAmount;
		
			overclockForegroundEaser = new ValueSmoother(defaultAnimationDuration, overclockerForegroundSpeed);
			highlightEaser = new ValueSmoother(defaultAnimationDuration, overclockerHighlightSpeed);

            OverclockService.AddLevelView(this);
		}

        void OnDestroy()
        {
            OverclockService.RemoveLevelView(this);
        }

        void Update ()
		{
			float deltaTime = Time.deltaTime;
            lastUpdateTime += deltaTime;
			
			switch (state)
			{
			case State.Idle:
				UpdateBarStatus(deltaTime);
                    DisplayLabelsUsingAnimation();
				break;
			case State.Updating:
                    ProcessBarStatus(deltaTime);
				break;
			case State.LevelingUp:
                    ProcessLevelUp(deltaTime);
				break;
			}
        }
        
        public void UpdateClockCycles(int addedClockCycles, float newPercent)
		{	
			overclockerUpdate = newPercent;

			// Awards are shown in hundreds, rounded; for example, 260 gives 3 and 140 gives 1.
			int ocValue = Mathf.RoundToInt(addedClockCycles / 100.0f);

			// The -1 "already shown" marker is cleared before adding, so the label sums the awards
			// made since it last played.
			if (addedOverclockCycles < 0)
			{
				addedOverclockCycles = 0;
			}
			addedOverclockCycles += ocValue;

			// Only the first award while Idle schedules the foreground. Later awards keep the
			// original time, so the delay is not pushed back.
			if ((state == State.Idle) && (defaultOverclockerSpeed < 0))
			{
				defaultOverclockerSpeed = lastUpdateTime + overclockForegroundDelaySeconds;
			}
		}
		
		public void LevelUp(uint level)
		{
			// The percentage resets to 0, so after the level-up the Idle target is the starting
			// fill of the new level.
			overclockerUpdate = 0;
			levelText = level.ToString();

			// Both easers are capped at the faster highlight speed for the level-up fill.
			overclockForegroundEaser.SetSpeedLimit(overclockerHighlightSpeed);
			highlightEaser.SetSpeedLimit(overclockerHighlightSpeed);

			state = State.LevelingUp;
			defaultOverclockerSpeed = lastUpdateTime + overclockForegroundDelaySeconds;
		}

        void DisplayLabelsUsingAnimation()
		{
            // The label plays only after any earlier run of its animation has finished, so awards
            // made meanwhile keep accumulating; this is called only in Idle.
            if(addedOverclockCycles > 0 && !animations.IsPlaying(awardedclockCyclesAnimationName))
			{
                awardedclockCyclesLabel.gameObject.SetActive (true);
                awardedclockCyclesLabel.text = cachedAwardedClockCyclesText + addedOverclockCycles.ToString();
				animations.Play(awardedclockCyclesAnimationName);

				addedOverclockCycles = -1;
			}
		}
		
		void ProcessLevelUp(float deltaTime)
		{
			float newFill;

			bool highlightFinished = highlightEaser.Smooth(deltaTime, overclockerBarHighlight.fillAmount, 1.0f, out newFill);
			overclockerBarHighlight.fillAmount = newFill;

			// Moves on when the smoother reports arrival or when the fill is within 0.001 of full;
			// the foreground is still eased once more this frame below.
			if (highlightFinished || Mathf.Abs(overclockerBarHighlight.fillAmount - 1.0f) < 0.001)
			{
				EventManager.Instance.PostEvent(levelUpSoundName, EventAction.PlaySound, null, gameObject);

				overclockLevelLabel.text = levelText.ToString();

				// Blends to weight 1 over 0 seconds, so the level-up animation starts at once.
				animations.Blend(levelUpAnimationName, 1f, 0f);	    
				highlightEaser.ResetVelocity();	
				// For the return to the starting fill, the highlight is capped at the slower
				// foreground speed.
				highlightEaser.SetSpeedLimit(overclockerForegroundSpeed);

				state = State.Updating;
				defaultOverclockerSpeed = lastUpdateTime + overclockForegroundDelaySeconds;
			}

			// During the highlight fill, the foreground keeps easing toward startingFill plus the
			// offset.
			overclockForegroundEaser.Smooth(deltaTime, overclockerBarForeground.fillAmount, startingFill + overclockerSpeedBonus, out newFill);
			overclockerBarForeground.fillAmount = newFill;
		}

		void ProcessBarStatus(float deltaTime)
		{
			float newFill;

			bool foreImpregnableFinished = overclockForegroundEaser.Smooth(deltaTime, overclockerBarForeground.fillAmount, startingFill + overclockerSpeedBonus, out newFill);
			overclockerBarForeground.fillAmount = newFill;

			// Only the highlight's arrival, not the foreground's, is tested below.
			foreImpregnableFinished = highlightEaser.Smooth(deltaTime, overclockerBarHighlight.fillAmount, startingFill, out newFill);
			overclockerBarHighlight.fillAmount = newFill;

			// Waiting for the animation keeps Idle easing from starting while the level-up
			// animation still plays.
			if (foreImpregnableFinished && !animations.IsPlaying(levelUpAnimationName))
			{
				overclockForegroundEaser.ResetVelocity();
				highlightEaser.ResetVelocity();			

				// Restores the speed limits set in Start for normal Idle easing.
				overclockForegroundEaser.SetSpeedLimit(overclockerForegroundSpeed);
				highlightEaser.SetSpeedLimit(overclockerHighlightSpeed);

				state = State.Idle;
			}
		}

		void UpdateBarStatus(float deltaTime)
		{
			float newFill;
			// Maps the percentage into the range from startingFill to 1; for example, startingFill
			// 0.2 and a percentage of 0.5 give 0.2 + 0.5 * 0.8 = 0.6.
			float target = overclockerUpdate * (1f - startingFill) + startingFill;

			bool hightlightFinished = highlightEaser.Smooth(deltaTime, overclockerBarHighlight.fillAmount, target, out newFill);
			overclockerBarHighlight.fillAmount = newFill;

            // The foreground eases only once the scheduled time has passed, and the marker returns
            // to -1 when it arrives, which stops it from being driven further.
            if (lastUpdateTime >= defaultOverclockerSpeed && defaultOverclockerSpeed > 0)
            {
                hightlightFinished = overclockForegroundEaser.Smooth(deltaTime, overclockerBarForeground.fillAmount, target + overclockerSpeedBonus, out newFill);
                overclockerBarForeground.fillAmount = newFill;
				
                if (hightlightFinished)
                {
                    defaultOverclockerSpeed = -1;
                }
            }
		}

        public void SwitchToNotActiveMode()
        {
            classicModeGui.SetActive(true);
            normalModeGui.SetActive(false);
        }

        public void SwitchToActiveMode()
        {
            classicModeGui.SetActive(false);
            normalModeGui.SetActive(true);
        }
    }
}
