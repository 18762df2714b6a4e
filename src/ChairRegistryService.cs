/*
 * Counts the pilot seats on the robot being built.
 */
using Svelto.IoC;

internal sealed class ChairRegistryService
{
    [Inject]
    internal ChunkStorage Cubes { private get; set; }

    [Inject]
    internal CubePowerTable CubeRules { private get; set; }

    public int GetCount()
    {
        int count = 0;
        foreach (CubeData cube in Cubes.GetAllCubes())
        {
            if (CubeRules.IsPilotSeat(cube.GetPersistentData().cubeType))
            {
                count++;
            }
        }
        return count;
    }
}
