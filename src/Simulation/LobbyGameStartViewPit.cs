/*
 * Shows the lobby countdown in whole seconds and, as it falls, plays two one-time animations: one
 * at 15 seconds or less and one at 2 or less.
 */
namespace Simulation
{
	using UnityEngine;

	public sealed class LobbyGameStartViewPit : LobbyGameStartView
	{
		// Private
		private bool soundOn = false;
		private bool stingerOn = false;

		public override void SetTimer(float secs)
		{
			if (gameObject.activeSelf)
			{
				int seconds = Mathf.RoundToInt(secs);

				// This only reacts when the rounded second changes; for example, 15.4 rounds to 15
				// and fires the first cue.
				if (seconds != _lastSeconds)
				{
					time.text = Mathf.RoundToInt(secs).ToString();

					PlayWaitTimeAudio(seconds);

					_lastSeconds = seconds;

					if (_lastSeconds <= 15)
					{
						PlayStartingSoonSound();
					}

					if (_lastSeconds <= 2)
					{
						PlayStingerSound();
					}
				}
			}
		}

		private void PlayStartingSoonSound()
		{
			if (!soundOn)
			{
				this.animation.Play(StringResolver.ResolveString(85246807));
				soundOn = true;
			}
		}

		private void PlayStingerSound()
		{
			if (!stingerOn)
			{
				this.animation.Play(StringResolver.ResolveString(85246671));
				stingerOn = true;
			}
		}
	}
}
