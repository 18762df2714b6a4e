/*
 * The static flag makes only the first injected instance in the process set the selection to
 * StartingCubeID. Every later instance writes the standard cube and then the previous selection
 * back, which leaves the value unchanged but assigns it twice.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class InitialSelectedCube : MonoBehaviour, ComponentBase2
{
	private static bool hasInitialised;

	private ICubeHolder selectedCubeHolder;

	public int StartingCubeID = (int)CubeTypeID.StandardCubeID;

	[Inject]
	public ICubeHolder selectedCube
	{
		private get
		{
			return selectedCubeHolder;
		}
		set
		{
			selectedCubeHolder = value;
		}
	}

	public void OnDependenciesInjected()
	{
		if (!hasInitialised)
		{
			selectedCube.selectedCubeID = new CubeTypeID((uint)StartingCubeID);
			hasInitialised = true;
		}
		else
		{
			CubeTypeID selectedCubeID = selectedCube.selectedCubeID;
			selectedCube.selectedCubeID = (CubeTypeID)CubeTypeID.StandardCubeID;
			selectedCube.selectedCubeID = selectedCubeID;
		}
	}
}
