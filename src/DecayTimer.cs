/*
 * Runs a game clock that counts up in standard mode and down otherwise, stopping at zero, and
 * separately adds up total running time. Listeners receive the clock value on every tick, even
 * while stopped.
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.Ticker;

internal sealed class DecayTimer : ITickable, ITickableBase
{
	private float gameTime;

	private float elapsedTime;

	private int direction;

	private bool isRunning;

	private Action<float> onTick = delegate
	{
	};

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddTickListener(Action<float> action)
	{
		onTick = (Action<float>)Delegate.Combine(onTick, action);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveTickListener(Action<float> action)
	{
		onTick = (Action<float>)Delegate.Remove(onTick, action);
	}

	public void Start()
	{
		// The direction is fixed when Start runs, so a game-mode change only takes effect on the
		// next Start.
		direction = GameModeRules.IsStandardMode(AppFlags.GetGameMode()) ? 1 : -1;
		isRunning = true;
	}

	public void Stop()
	{
		isRunning = false;
	}

	public void SetGameTime(float time)
	{
		gameTime = time;
	}

	public float GetGameTime()
	{
		return gameTime;
	}

	public float GetElapsed()
	{
		return elapsedTime;
	}

	public void Tick(float deltaSec)
	{
		if (isRunning)
		{
			// A clock at 0 is never advanced. Example: counting down from 1.0 with deltaSec 1.5
			// reaches -0.5, which is clamped to 0 and stops the timer.
			if (gameTime > 0f)
			{
				gameTime += deltaSec * direction;
				if (gameTime <= 0f)
				{
					gameTime = 0f;
					Stop();
				}
			}
			elapsedTime += deltaSec;
		}
		onTick(gameTime);
	}
}
