/*
 * Shows a board-restriction UI object while any chair is near the cube launcher, or is in front of
 * it within a wider range. Chairs and the launcher arrive through Add and Remove,
 * OnFrameworkInitialized builds the UI hidden, and Tick works out visibility again every frame.
 * Tick does nothing until that initialization has run, so the UI object exists whenever it is
 * touched.
 */
using Mothership;
using Svelto.Context;
using Svelto.ES.Legacy;
using Svelto.Factories;
using Svelto.Ticker;
using System.Collections.Generic;
using UnityEngine;

class LauncherProximityEngine : IWaitForFrameworkInitialization, IEngine, ITickable
{
	public LauncherProximityEngine(IGameObjectFactory factory)
	{
		factory_ = factory;
		initialized_ = false;

		chairComponentsList_ = new List<CubeChair>();
	}

	public System.Type[] AcceptedComponents()
	{
		return new[] { typeof(CubeChair), typeof(CubeLauncher) };
	}

	public void OnFrameworkInitialized()
	{
		boardRestrictionSystemUi_ = factory_.Build(StringResolver.ResolveString(85277699));
		boardRestrictionSystemUi_.SetActive(false);
		initialized_ = true;
	}

	public void Add(IComponent comp)
	{
		if (comp is CubeChair)
		{
			chairComponentsList_.Add(comp as CubeChair);
		}
		if (comp is CubeLauncher)
		{
			// Only one launcher is tracked: a later one replaces the earlier, and removing any
			// launcher clears it.
			cubeLaucherRef_ = comp as CubeLauncher;
		}
	}

	public void Remove(IComponent comp)
	{
		if (comp is CubeChair)
		{
			chairComponentsList_.Remove(comp as CubeChair);
		}
		if (comp is CubeLauncher)
		{
			cubeLaucherRef_ = null;
		}
	}

	public void Tick(float deltaTime)
	{
		if (!initialized_)
			return;

		_updateBoardRestrictionActivity = false;

		if (chairComponentsList_.Count > 0 && cubeLaucherRef_ != null)
		{
			foreach (var chair in chairComponentsList_)
			{
				var chairPos = chair.transform.position;
				var launchPos = cubeLaucherRef_.transform.position;
				var launchFowardVec = cubeLaucherRef_.transform.forward;

				var dirLaunchToChair = chairPos - launchPos;

				// Comparing squared distances avoids a square root; inside the near radius,
				// direction does not matter.
				if (dirLaunchToChair.sqrMagnitude < chair.nearDistanceCheck * chair.nearDistanceCheck)
				{
					_updateBoardRestrictionActivity = true;
					break;
				}

				if (dirLaunchToChair.sqrMagnitude < chair.farDistanceCheck * chair.farDistanceCheck)
				{
					var element = dirLaunchToChair.normalized;
					// The dot product of two unit vectors is the cosine of the angle between them,
					// so a cosineAngleCheck of 0.5 accepts chairs within 60 degrees of the
					// launcher's forward direction.
					if (Vector3.Dot(element, launchFowardVec) > chair.cosineAngleCheck)
					{
						_updateBoardRestrictionActivity = true;
						break;
					}
				}
			}
		}

        // SetActive(true) is repeated on every frame a chair qualifies, while SetActive(false) is
        // called only when the object is active.
        if (_updateBoardRestrictionActivity)
            boardRestrictionSystemUi_.SetActive(true);
        else if (boardRestrictionSystemUi_.activeSelf)
            boardRestrictionSystemUi_.SetActive(false);
	}

    // Factory
    private IGameObjectFactory factory_;

    // Component references list
    private List<CubeChair> chairComponentsList_;
    private CubeLauncher cubeLaucherRef_;

    private GameObject boardRestrictionSystemUi_;
    private bool _updateBoardRestrictionActivity;
    private bool initialized_;
}
