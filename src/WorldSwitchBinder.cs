using System;
using Svelto.Context;
using Svelto.DataStructures;

sealed class WorldSwitchBinder : GameStateHolder2, ComponentBase2, IWaitForFrameworkDestruction
{
    public void OnDependenciesInjected()
    {
        request = CreateRequest(-1, -1, 0, ModifierType.None);
        worldSwitching.OnWorldIsSwitching.Add(GetWorldSwitchTask());
        destructionObserver.Subscribe(onCubesDestroyed);
        cubeViewObserver.Subscribe(onCubeViewChanged);
    }

    public void OnFrameworkDestroyed()
    {
        request = null;
        destructionObserver.Unsubscribe(onCubesDestroyed);
        cubeViewObserver.Unsubscribe(onCubeViewChanged);
    }

    void onCubeViewChanged(CubeViewInfo info)
    {
        if (playerInfo.IsLocalPlayer(info.playerId))
            cubeCounter.Reset();
    }

    void onCubesDestroyed(int playerId, FasterList<CubeData> cubes, bool isLast)
    {
        uint destroyed = cubeCounter.CountDestroyed(playerId, cubes);
        if (destroyed > 0)
        {
            request.SetData(playerId, playerInfo.GetLocalPlayerId(), destroyed, ModifierType.Destroyed);
            request.Execute();
        }

        if (isLast)
            cubeCounter.Flush();
    }
}
