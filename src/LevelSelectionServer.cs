/*
 * Records which level is active and switches on the scene root whose name matches it, using the
 * roots listed on a LevelSelectionServerBehaviour.
 */
using UnityEngine;

public class LevelSelectionServer
{
	private string activeLevelName = string.Empty;

	public string GetActiveLevel()
	{
		if (activeLevelName.Length > 0)
		{
			return activeLevelName;
		}

		return string.Empty;
	}

	public void SetLevelActive(string newLevelName)
	{
		// Requires a LevelSelectionServerBehaviour in the loaded scene; the cast of a missing one
		// yields null and the loop below then throws.
		LevelSelectionServerBehaviour lvlSelectionBehavior = (LevelSelectionServerBehaviour)Object.FindObjectOfType(typeof(LevelSelectionServerBehaviour));
		// The name is stored even when no root matches it.
		activeLevelName = newLevelName;
		for (int i = 0; i < lvlSelectionBehavior.levelRoots.Length; i++)
		{
			// Only the first root with a matching name is activated, and roots that are already
			// active are not switched off.
			if (lvlSelectionBehavior.levelRoots[i].name == newLevelName)
			{
				lvlSelectionBehavior.levelRoots[i].SetActive(true);
				break;
			}
		}
	}
}
