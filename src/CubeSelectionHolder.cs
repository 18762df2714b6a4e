/*
 * Keeps the cube type chosen for placement plus a rotation value. The selection sits in a static
 * field shared by every instance, while the rotation and the change event belong to each instance,
 * so a new selection notifies only the handlers of the instance that set it.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class CubeSelectionHolder : ICubeHolder
{
	private static CubeTypeID selectedCube = CubeTypeID.StandardCubeID;

	private Action<CubeTypeID> onCubeSelectedChanged;

	private int rotation;

	public event Action<CubeTypeID> OnCubeSelectedChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.onCubeSelectedChanged = (Action<CubeTypeID>)Delegate.Combine(this.onCubeSelectedChanged, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.onCubeSelectedChanged = (Action<CubeTypeID>)Delegate.Remove(this.onCubeSelectedChanged, value);
		}
	}

	public CubeTypeID selectedCubeID
	{
		get
		{
			return CubeSelectionHolder.selectedCube;
		}
		set
		{
			if (CubeSelectionHolder.selectedCube != value)
			{
				CubeSelectionHolder.selectedCube = value;
				this.onCubeSelectedChanged(value);
			}
		}
	}

	public int currentRotation
	{
		get
		{
			return this.rotation;
		}
		set
		{
			this.rotation = value;
		}
	}

	public CubeSelectionHolder()
	{
		// Seeding the event with a no-op handler lets the selectedCubeID setter invoke it without
		// a null check.
		this.onCubeSelectedChanged = new Action<CubeTypeID>(CubeSelectionHolder.IgnoreCubeSelected);
	}

	private static void IgnoreCubeSelected(CubeTypeID cubeID)
	{
	}
}
