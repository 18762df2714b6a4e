/*
 * Holds the player's level, loaded once from the server after injection, and tells listeners when
 * it changes. The level sits in element 0 of the array returned by the load request, and the array
 * stays null until that reply arrives. One listener list hears every change. The other is notified
 * only when SetPlayerLevelAfterLoad actually changes the value.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;
using System;

internal sealed class PlayerLevel : ComponentBase2, IPlayerLevel
{
	private Action<uint> levelChangedCallbacks;

	private Action<uint> levelLoadedCallbacks;

	private uint[] playerLevel;

	[Inject]
	public IServiceRequestFactory RequestFactory
	{
		private get;
		set;
	}

	/// <summary>
	/// Both lists start as empty delegates so they can be invoked without null checks.
	/// </summary>
	public PlayerLevel()
	{
		levelChangedCallbacks = delegate
		{
		};
		levelLoadedCallbacks = delegate
		{
		};
	}

	/// <summary>
	/// Loading waits for injection because the request is built by the injected RequestFactory.
	/// </summary>
	public void OnDependenciesInjected()
	{
		LoadPlayerLevel();
	}

	public void OnPlayerLevelChanged(Action<uint> onLevelChanged)
	{
		// A listener added after the level is known is called at once with it and again on each
		// later change; one added earlier waits for the load.
		if (playerLevel != null)
		{
			onLevelChanged(playerLevel[0]);
		}
		levelChangedCallbacks += onLevelChanged;
	}

	public void UnregisterOnPlayerLevelChanged(Action<uint> onLevelChanged)
	{
		levelChangedCallbacks -= onLevelChanged;
	}

	public void OnPlayerLevelChangedAfterLoading(Action<uint> onLevelUpdated)
	{
		levelLoadedCallbacks += onLevelUpdated;
	}

	public void UnregisterOnPlayerLevelChangedAfterLoading(Action<uint> onLevelUpdated)
	{
		levelLoadedCallbacks -= onLevelUpdated;
	}

	public void UpdatePlayerLevel(uint level)
	{
		// Unlike TrySetPlayerLevel, this notifies listeners even when the value is unchanged.
		playerLevel[0] = level;
		levelChangedCallbacks(playerLevel[0]);
	}

	private bool TrySetPlayerLevel(uint level)
	{
		// Returns false and notifies no one while the level is not yet loaded or when the value is
		// unchanged. Example: at level 5, passing 5 gives false; passing 6 stores 6, notifies and
		// gives true.
		if (playerLevel != null && playerLevel[0] != level)
		{
			playerLevel[0] = level;
			levelChangedCallbacks(playerLevel[0]);
			return true;
		}
		return false;
	}

	public bool SetPlayerLevelAfterLoad(uint level)
	{
		if (TrySetPlayerLevel(level))
		{
			levelLoadedCallbacks(level);
			return true;
		}
		return false;
	}

	private void LoadPlayerLevel()
	{
		IServiceRequest serviceRequest = RequestFactory.Create<LoadLevelRequest>().SetAnswer(new ServiceAnswer<uint[]>(OnLevelLoaded, OnLevelLoadFailed));
		serviceRequest.Execute();
	}

	private void OnLevelLoaded(uint[] curLevel)
	{
		// Only the first successful reply is kept and later ones are ignored. The returned array
		// itself is stored, so later writes to element 0 go into it.
		if (playerLevel == null)
		{
			playerLevel = curLevel;
			levelChangedCallbacks(playerLevel[0]);
		}
	}

	private void OnLevelLoadFailed(ServiceBehaviour behaviour)
	{
		ErrorWindow.ShowStandardErrorWindow(behaviour);
	}
}
