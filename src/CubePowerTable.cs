/*
 * Rules of each cube type, read off the cube catalog: the CPU it uses (also its power, its score
 * when destroyed and its cost to the weight budget), how it scales the robot's CPU capacity,
 * whether it is allowed, a weapon, a pilot seat (a robot may hold only one, and it is the root of
 * the robot) or a megabot part, and which cubes clash with megabot parts.
 */
using Svelto.IoC;

internal sealed class CubePowerTable
{
    [Inject]
    internal ICubeCatalog CubeCatalog { private get; set; }

    PersistentCubeData DataOf(CubeTypeID cubeType)
    {
        CubeTypeData type = CubeCatalog.CubeTypeDataOf(cubeType);
        return type == null ? null : type.cubeData;
    }

    public uint GetCost(CubeTypeID cubeType)
    {
        PersistentCubeData data = DataOf(cubeType);
        return data == null ? 0u : data.cpuRating;
    }

    public uint PowerOf(CubeTypeID cubeType)
    {
        return GetCost(cubeType);
    }

    public uint GetPower(CubeTypeID cubeType)
    {
        return GetCost(cubeType);
    }

    public uint GetCatapultCost(CubeTypeID cubeType)
    {
        return GetCost(cubeType);
    }

    public float GetCapacityModifier(CubeTypeID cubeType)
    {
        PersistentCubeData data = DataOf(cubeType);
        return data == null ? 1f : data.cpuModifier;
    }

    public bool IsCubeAllowed(CubeTypeID cubeType)
    {
        return CubeCatalog.IsCubeValid(cubeType);
    }

    public bool IsWeapon(CubeTypeID cubeType)
    {
        PersistentCubeData data = DataOf(cubeType);
        return data != null && data.weaponCategory != WeaponCategory.NotAWeapon;
    }

    public bool IsPilotSeat(CubeTypeID cubeType)
    {
        PersistentCubeData data = DataOf(cubeType);
        return data != null && data.pilotSeat;
    }

    public bool IsRootCube(CubeTypeID cubeType)
    {
        return IsPilotSeat(cubeType);
    }

    public bool IsRestricted(CubeTypeID cubeType)
    {
        return IsPilotSeat(cubeType);
    }

    public bool IsMegabot(CubeTypeID cubeType)
    {
        PersistentCubeData data = DataOf(cubeType);
        return data != null && data.megabot;
    }

    public bool IsCubeUsedOnRobot(CubeTypeID cubeType)
    {
        return IsMegabot(cubeType);
    }

    public bool IsColorAffected(CubeTypeID cubeType)
    {
        return IsWeapon(cubeType) && !IsMegabot(cubeType);
    }
}
