/*
 * Calls a callback once accumulated time reaches the interval, then restarts from zero, discarding
 * any overshoot.
 */
using System;

internal sealed class IntervalTimer
{
	private Action _onElapsed;
	private float _elapsed;
	private float _interval;

	public IntervalTimer(Action onElapsed, float interval)
	{
		_onElapsed = onElapsed;
		_interval = interval;
		_elapsed = 0f;
	}

	public void Tick(float deltaTime)
	{
		// With an interval of zero or less this test is false from the start, so the callback
		// never fires.
		if (_elapsed < _interval)
		{
			_elapsed += deltaTime;
			if (_elapsed >= _interval)
			{
				_onElapsed();
				_elapsed = 0f;
			}
		}
	}
}
