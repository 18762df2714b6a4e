/*
 * Darkens each non-chassis part's visual to match its health after damage, healing, destruction,
 * respawn or repair events. Each event is resolved to a chunk storage that maps grid positions to
 * part objects, and all of them end in one UpdateHealth loop. The listeners added on injection are
 * removed on framework destruction.
 */
using System;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class MachineHealthVisualizer : ComponentBase2, IWaitForFrameworkDestruction
{
    [Inject] internal ButtonService Events { private get; set; }
    [Inject] internal TargetIndexTable Teams { private get; set; }
    [Inject] internal ChunkEventRegistry ChunkEvents { private get; set; }
    [Inject] internal CameraProbe ChunkLookup { private get; set; }
    [Inject] internal ChunkStorage Storage { private get; set; }

    public void OnDependenciesInjected()
    {
        Events.AddCubesDamagedListener(UpdateHealth);
        Events.AddCubesHealedListener(OnLocalCubesChanged);
        ChunkEvents.AddCubesDestroyedListener(OnChunkCubesChanged);
        ChunkEvents.AddCubesRespawnedListener(OnChunkCubesChanged);
        ChunkEvents.RegisterCubesRepairedListener(OnPlayerCubesChanged);
    }

    /// <summary>
    /// The shooter and target IDs are passed on; the target type is not used.
    /// </summary>
    private void OnChunkCubesChanged(int shooterId, int targetId, FasterList<CubeData> cubes, TargetType type)
    {
        UpdateHealth(shooterId, targetId, cubes);
    }

    private void OnPlayerCubesChanged(int playerId, FasterList<CubeData> cubes)
    {
        ChunkStorage storage = ChunkLookup.GetStorage(TargetType.Player, playerId);
        UpdateHealth(storage, cubes);
    }

    /// <summary>
    /// The target ID is mapped to the player's extra ID to choose whose storage holds the parts.
    /// </summary>
    private void UpdateHealth(int shooterId, int targetId, FasterList<CubeData> cubes)
    {
        int playerId = Teams.GetExtra(TargetType.Player, targetId);
        ChunkStorage storage = ChunkLookup.GetStorage(TargetType.Player, playerId);
        UpdateHealth(storage, cubes);
    }

    private void UpdateHealth(ChunkStorage storage, FasterList<CubeData> cubes)
    {
        for (int i = 0; i < cubes.Count; i++)
        {
            CubeData cube = cubes[i];
            // Chassis parts are skipped and keep their current shading.
            if (cube.GetCubeType().category != CubeCategory.Chassis)
            {
                GameObject cubeObject = storage.GetCubeObject(cube.gridPosition);
                // Example: health 30 of 60 gives 0.5. Anything below full health is then capped at
                // MAX_HEALTH_PERCENT, while full health passes 1.
                float health = (float)cube.health / (float)cube.maxHealth;
                if (health < 1f)
                {
                    health = Math.Min(health, MachinePartDarkener.MAX_HEALTH_PERCENT);
                }
                cubeObject.GetComponent<MachinePartDarkener>().SetHealth(health);
            }
        }
    }

    /// <summary>
    /// Healing uses the injected storage directly instead of looking one up by player ID.
    /// </summary>
    private void OnLocalCubesChanged(int playerId, FasterList<CubeData> cubes)
    {
        UpdateHealth(Storage, cubes);
    }

    public void OnFrameworkDestroyed()
    {
        Events.RemoveCubesDamagedListener(UpdateHealth);
        Events.RemoveCubesHealedListener(OnLocalCubesChanged);
        ChunkEvents.RemoveCubesDestroyedListener(OnChunkCubesChanged);
        ChunkEvents.RemoveCubesRespawnedListener(OnChunkCubesChanged);
        ChunkEvents.RemoveBatchListener(OnPlayerCubesChanged);
    }
}
