/*
 * Contracts for loading robots and their answers. LoadedMachine is a robot loaded by id (the player's own
 * or an opponent's), with its tier, cube count, armour tier, weapon category and robot class, and
 * whether it is an opponent's; MachineSpec2 is a robot loaded for a garage slot or a game type,
 * with the same figures under other names. ILoadMachineRequest loads the robot of the current battle,
 * ILoadMachineService a garage slot's robot, IMachineLoader the robot of a game type, and
 * IValidateRobotRequest asks whether the player's robot may go into battle.
 */
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class LoadedMachine
{
    public uint robotId;
    public MachineModel model;
    public uint robotTier;
    public uint cubeCount;
    public uint armourTier;
    public WeaponCategory weaponCategory;
    public RobotClass robotClass;
    public bool isOpponent;
}

internal sealed class MachineSpec2
{
    public uint Id;
    public MachineModel Model;
    public uint Durability;
    public uint Speed;
    public uint Armor;
    public WeaponCategory Category;
    public RobotClass Class;
}

internal interface ILoadMachineRequest : IAnswerOnComplete<LoadedMachine>, IServiceRequest, ITask
{
}

internal interface ILoadMachineService : IServiceRequest<uint>, IAnswerOnComplete<MachineSpec2>
{
}

internal interface IMachineLoader : IServiceRequest<TimedFlag>, IAnswerOnComplete<MachineSpec2>, ITask
{
}

internal interface IValidateRobotRequest : IAnswerOnComplete<bool>, IServiceRequest
{
}
