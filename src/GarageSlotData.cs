/*
 * What the client keeps of one robot it has loaded: the model and the figures the server sent
 * with it (tier, cube count, armour tier, weapon category and robot class).
 */
internal sealed class GarageSlotData
{
    public MachineModel machineModel;
    public uint robotTier;
    public uint cubesNumber;
    public uint robotArmourTier;
    public WeaponCategory weaponCategory;
    public RobotClass roboclass;
}
