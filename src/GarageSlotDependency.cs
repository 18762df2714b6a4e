/*
 * One owned garage slot as the garage keeps it: its robot's name, the cubes sunk into it by type,
 * the robot's tier, cube count, ranking and class, whether it has a megabot seat and whether its
 * next battle can earn the slot reward. A slot made from a bought robot keeps the robot's model.
 */
using System.Collections.Generic;

public sealed class GarageSlotDependency
{
    public string name = string.Empty;
    public Dictionary<uint, uint> sunkCubes = new Dictionary<uint, uint>();
    public uint robotTier;
    public uint numberCubes;
    public float robotRanking;
    public RobotClass roboClass;
    public bool hasMegaSeat;
    public bool canBeRewarded;
    public byte[] machineData;

    public GarageSlotDependency()
    {
    }

    public GarageSlotDependency(byte[] machineData)
    {
        this.machineData = machineData;
    }
}
