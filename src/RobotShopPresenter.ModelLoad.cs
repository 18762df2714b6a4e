/*
 * The rest of the robot shop presenter: the screen calls of IRobotShopView, and the loading of a
 * robot model into the showroom, ten cubes a frame, after which the camera is fitted to the
 * robot's bounds and the loading overlay is released.
 */
using System;
using System.Collections.Generic;

internal sealed partial class RobotShopPresenter
{
    public bool IsActive()
    {
        return IsShowing();
    }

    public ScreenResult GetState()
    {
        return ShowRobotShop();
    }

    public bool IsReady()
    {
        return HideRobotShop();
    }

    public void Deactivate()
    {
        OnShowStopped();
    }

    public void Spawn()
    {
        OnShowStarted();
    }

    private sealed partial class ModelLoadIterator
    {
        const int CubesPerFrame = 10;

        public bool MoveNext()
        {
            if (state == 0)
            {
                owner.minBounds.x = byte.MaxValue;
                owner.minBounds.y = byte.MaxValue;
                owner.minBounds.z = byte.MaxValue;
                owner.maxBounds.x = 0;
                owner.maxBounds.y = 0;
                owner.maxBounds.z = 0;
                tileEnumerator = model.GetCubeMap().GetItems().GetEnumerator();
                index = 0;
                state = 1;
            }
            if (state == 1)
            {
                while (tileEnumerator.MoveNext())
                {
                    cubeInfo = tileEnumerator.Current;
                    spawnedObject = owner.CubeFactory.BuildStaticCube((CubeTypeID)cubeInfo.typeId, VoxelMath.ToWorldPosition(cubeInfo.gridLocation, TargetType.Player), CubeInfo.GetRotation(cubeInfo.rotationIndex), TargetType.Player);
                    spawnedObject.name = modelName;
                    owner.loadedCubes.Add(spawnedObject);
                    owner.ExpandBounds(cubeInfo.gridLocation);
                    index++;
                    if (index % CubesPerFrame == 0)
                    {
                        current = null;
                        return true;
                    }
                }
                prefabInstance = owner.ObjectBuilder.Build<MidpointCameraCommand>(new object[] { owner.minBounds, owner.maxBounds, false });
                prefabInstance.Execute();
                owner.LoadingPresenter.NotifyLoadingDone();
                state = 2;
            }
            return false;
        }

        public void Dispose()
        {
            state = 2;
        }
    }
}
