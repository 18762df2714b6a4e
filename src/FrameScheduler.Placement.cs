/*
 * The rest of the frame scheduler: the routine that rebuilds a saved machine in the editor, ten
 * cubes a frame, behind the loading screen. Each cube object comes from the editor cube factory
 * and joins the grid through the placement context; when the ownership check applies, each cube
 * also counts as placed in the inventory. At the end the camera is fitted to the machine's bounds,
 * the loading screen goes, and onPlaced and the scheduler's listeners are called. IsRebuilding
 * tells whether a machine is being rebuilt just now.
 */
using System;

internal sealed partial class FrameScheduler
{
    int rebuilding;

    public bool IsRebuilding()
    {
        return rebuilding > 0;
    }

    private sealed partial class PlacementRoutine
    {
        const int CubesPerFrame = 10;

        public bool MoveNext()
        {
            if (state == 0)
            {
                owner.rebuilding++;
                owner.ShowLoadingScreen();
                cubeEnumerator = model.GetItems().GetEnumerator();
                index = 0;
                state = 1;
            }
            if (state == 1)
            {
                while (cubeEnumerator.MoveNext())
                {
                    currentCube = cubeEnumerator.Current;
                    CubeTypeID type = new CubeTypeID(currentCube.typeId);
                    cubeObject = owner.CubeFactory.BuildStaticCube(type, VoxelMath.ToWorldPosition(currentCube.gridLocation, TargetType.Player), CubeInfo.GetRotation(currentCube.rotationIndex), TargetType.Player);
                    pendingAction = placement.AddCube(currentCube, cubeObject);
                    if (removeUnowned)
                    {
                        owner.CubeInventory.MarkDamaged(type);
                    }
                    owner.UpdateBounds(currentCube.gridLocation);
                    index++;
                    if (index % CubesPerFrame == 0)
                    {
                        current = null;
                        return true;
                    }
                }
                pendingTask = owner.ProjectState.Build<MidpointCameraCommand>(new object[] { owner.minBounds, owner.maxBounds, true });
                pendingTask.Execute();
                owner.HideLoadingScreen();
                owner.rebuilding--;
                state = 2;
                onComplete();
                owner.listeners();
            }
            return false;
        }

        public void Dispose()
        {
            if (state == 1)
            {
                owner.rebuilding--;
            }
            state = 2;
        }
    }
}
