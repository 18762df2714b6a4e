/*
 * Pushes this grid's X, Y and Z sizes (33 by default) to ChunkStorage at start. It then subscribes
 * to SpecialItemUnlockWatcher, so each later notification resizes the grid to a cube of the
 * reported size, and it unsubscribes on destroy.
 */
using System;
using UnityEngine;
using Utility;

namespace Mothership
{
public sealed class GridSizeData : MonoBehaviour
{
	private ChunkStorage _gridMessagingService;
	private SpecialItemUnlockWatcher _levelService;

	[Svelto.IoC.Inject]
	internal ChunkStorage GridMessagingService
	{
		private get { return _gridMessagingService; }
		set { _gridMessagingService = value; }
	}
    [Svelto.IoC.Inject]
    internal SpecialItemUnlockWatcher LevelService
    {
        private get { return _levelService; }
        set { _levelService = value; }
    }

	public int GridSize_X = 33;
	public int GridSize_Y = 33;
	public int GridSize_Z = 33;
	
	void Start()
	{
		if(GridMessagingService != null)
		{
			GridMessagingService.updateGridSize((byte)GridSize_X,(byte)GridSize_Y,(byte)GridSize_Z);
		}
        if (LevelService != null)
        {
            LevelService.Subscribe(SetGridSize);
        }
	}
	

	private void OnDestroy()
	{
        if (LevelService != null)
        {
            LevelService.Unsubscribe(SetGridSize);
        }
	}


	/// <summary>
	/// The size is cast to byte without a check, so for example 300 becomes 44.
	/// </summary>
	private void SetGridSize( uint size)
	{
			if(GridMessagingService != null)
			{
				GridMessagingService.updateGridSize((byte)size,(byte)size,(byte)size);
			}
	}
}
}
