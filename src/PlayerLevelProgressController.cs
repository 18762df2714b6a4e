/*
 * Tracks the player's fractional progress toward the next level. It waits until three inputs have
 * arrived (the current level, the level table and total points), with UInt32.MaxValue meaning not
 * loaded yet, and then fires the one-shot loaded callbacks followed by the changed callbacks.
 * Later XP totals from the server add their increase, recompute the level and notify change
 * listeners.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

sealed class PlayerLevelProgressController : ComponentBase2, IPlayerLevelAdvancementController
{
	[Inject] public IPlayerLevelData LevelData { private get; set; }
    [Inject] public IPlayerLevel      PlayerLevel  { private get; set; }
	[Inject] public ITotalRPEarned    TotalRpEarned { private get; set; }

	public PlayerLevelProgressController()
	{
		// Loaded callbacks start as a no-op so calling them is never a null call. The changed
		// chain starts with a handler that does nothing.
		playerLevelProgressLoadedCallbacks = levelProgress => { };
		playerLevelProgressChangedCallbacks = UpdateTextBasedOnLevelProgress;

		// MaxValue marks each value as not loaded, for CheckDataFlags and
		// OnPlayerLevelProgressLoaded.
		currentStoredLevel = UInt32.MaxValue;
		currentTotalPoints = UInt32.MaxValue;
		currentLevelProgress = float.MaxValue;
	}

	#region IInitialize
	public void OnDependenciesInjected()
	{
		PlayerLevel.OnPlayerLevelChanged(PlayerLevelLoaded);
		LevelData.OnLevelDataLoaded(LevelDataLoaded);
		TotalRpEarned.OnTotalRPEarnedLoaded(TotalXPEarnedLoaded);
		// The initial load and later changes both go to one handler, so each change overwrites the
		// total and runs the loaded path again.
		TotalRpEarned.OnTotalRPEarnedChanged(TotalXPEarnedLoaded);
	}
	#endregion

	#region IPlayerLevelAdvancementController

	public void OnPlayerLevelProgressLoaded(Action<float> callback)
	{
		// A caller that subscribes after the load gets the value at once, while one that
		// subscribes earlier waits for the load.
		if (currentLevelProgress != float.MaxValue)
			callback(currentLevelProgress);
		else
			playerLevelProgressLoadedCallbacks += callback;
	}

	public void OnPlayerLevelProgressChanged(Action<float> callback)
	{
		playerLevelProgressChangedCallbacks += callback;
	}

	public void RemovePlayerLevelProgressLoaded(Action<float> callback)
	{
		playerLevelProgressLoadedCallbacks -= callback;
	}

	public void RemovePlayerLevelProgressChanged(Action<float> callback)
	{
		playerLevelProgressChangedCallbacks -= callback;
	}

    /// <param name="totalXP">This is the total amount of XP
    /// earned since the account was created, not the amount
    /// for this level.</param>
	public void UpdatePlayerXP(uint totalXP)
	{
		// Only the increase since the last server total is added. For example, a previous total of
		// 1000 and a new one of 1250 add 250.
		var deltaXP = totalXP - playerXPReceivedByServer;
		currentTotalPoints += deltaXP;
		               TotalRpEarned.ChangeTotalRPEarned((Int32) deltaXP);

		CalculateCurrentLevel();
		playerLevelProgressChangedCallbacks(CalculateLevelProgress());

        playerXPReceivedByServer = totalXP;
	}
	#endregion

	void PlayerLevelLoaded(uint newPlayerLevel)
	{
		currentStoredLevel = newPlayerLevel;
		CheckDataFlags();
	}

	void LevelDataLoaded(List<LevelUpData> levelUpData)
	{
		levelUpDataList = levelUpData;
		CheckDataFlags();
	}

	void TotalXPEarnedLoaded(uint xpEarned)
	{
		currentTotalPoints = xpEarned;
		CheckDataFlags();
	}

	void CheckDataFlags()
	{
		if (currentStoredLevel != UInt32.MaxValue && levelUpDataList != null && currentTotalPoints != UInt32.MaxValue)
		{
			HandleDataLoadedCallbacks();
		}
	}

	void HandleDataLoadedCallbacks()
	{
		CalculateLevelProgress();
		playerLevelProgressLoadedCallbacks(currentLevelProgress);
		// The loaded chain is reset so its callbacks fire only once, while changed listeners still
		// hear about every later load.
		playerLevelProgressLoadedCallbacks = levelProgress => { };
		playerLevelProgressChangedCallbacks(currentLevelProgress);
	}

	void CalculateCurrentLevel()
	{
		// Walks down from the top entry to the highest entry whose minimum points the total
		// reaches, and that entry's index is the level.
		int newLevelCount = levelUpDataList.Count - 1;
		while (currentTotalPoints < levelUpDataList[newLevelCount].minimumPointsForCurrentLevel)
		{
			--newLevelCount;
		}

		if (currentStoredLevel != newLevelCount)
		{
			currentStoredLevel = (uint)newLevelCount;
			PlayerLevel.SetPlayerLevelAfterLoad(currentStoredLevel);
			AnalyticsEvents.LogCountValue((int)currentStoredLevel);
		}
	}

	float CalculateLevelProgress()
	{
		if (currentStoredLevel < levelUpDataList.Count - 1)
		{
			uint levelBasePoints = levelUpDataList[(int)currentStoredLevel].minimumPointsForCurrentLevel;
			uint nextLevelBasePoints = levelUpDataList[(int)currentStoredLevel + 1].minimumPointsForCurrentLevel;

			// Progress is how far the total sits between this level's minimum and the next one's.
			// For example, minimums of 100 and 300 with a total of 250 give 150 / 200 = 0.75. The
			// top level always reports 1.
			currentLevelProgress = Mathf.Clamp01((currentTotalPoints - levelBasePoints) / (float)(nextLevelBasePoints - levelBasePoints));
		}
		else
		{
			currentLevelProgress = 1f;
		}
		return currentLevelProgress;
	}

	static void UpdateTextBasedOnLevelProgress(float levelProgress)
	{
		// Do nothing
	}

	Action<float> playerLevelProgressLoadedCallbacks;
	Action<float> playerLevelProgressChangedCallbacks;

	UInt32 currentStoredLevel;
	List<LevelUpData> levelUpDataList;
	UInt32 currentTotalPoints;

	float currentLevelProgress;
    UInt32 playerXPReceivedByServer;
}
