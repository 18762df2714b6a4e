/*
 * Countdown for the lobby's game-start view, driven by the ticker. StartTimer sets the seconds and
 * arms the timer. Each Tick subtracts the real time since the previous tick and shows the
 * remainder, clamped at zero. At zero, Complete closes the view, marks the timer closed and runs
 * OnFinished once. Outside multiplayer the timer starts closed and the view is hidden, so Tick
 * does nothing.
 */
using Svelto.Ticker;
using System;
using UnityEngine;

internal sealed class LobbyStartTimer : ITickable
{
	private LobbyGameStartView view;

	private float remainingTime;

	public Action OnFinished;

	private bool isClosed;

	private bool isRunning;

	private float lastTickTime;

	public LobbyStartTimer()
	{
		OnFinished = delegate
		{
		};
		SetClosed(!AppFlags.IsMultiplayer());
	}

	private void SetClosed(bool val)
	{
		isClosed = val;
	}

	public bool IsClosed()
	{
		return isClosed;
	}

	public void SetLobbyView(LobbyGameStartView lobbyView)
	{
		view = lobbyView;
		lobbyView.gameObject.SetActive(AppFlags.IsMultiplayer());
	}

	public void Tick(float deltaSec)
	{
		if (!(view == null) && isRunning && !IsClosed())
		{
			// Elapsed time comes from realtimeSinceStartup rather than deltaSec, so Time.timeScale
			// does not affect it. Example: 10 s started, a tick 0.25 s later shows 9.75.
			float num = Time.realtimeSinceStartup - lastTickTime;
			remainingTime -= num;
			remainingTime = Mathf.Max(remainingTime, 0f);
			view.SetTimer(remainingTime);
			lastTickTime = Time.realtimeSinceStartup;
			if (remainingTime <= 0f)
			{
				Complete();
			}
		}
	}

	public void Complete()
	{
		if (view != null)
		{
			view.Close();
		}
		SetClosed(val: true);
		OnFinished();
		// Resetting to an empty delegate means a later Complete does not run the same listeners
		// again.
		OnFinished = delegate
		{
		};
	}

	public void Cancel()
	{
		if (view != null)
		{
			view.Close();
		}
		// Closes without running OnFinished; the closed flag alone stops further ticks.
		SetClosed(val: true);
	}

	public void StartTimer(float seconds)
	{
		remainingTime = seconds;
		isRunning = true;
		lastTickTime = Time.realtimeSinceStartup;
	}
}
