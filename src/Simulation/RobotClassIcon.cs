/*
 * Icon kinds for robot classes, by weapon, medic or megabot, with NoWeapon as zero.
 */
namespace Simulation
{
    public enum RobotClassIcon
    {
        NoWeapon,
        Tesla,
        Medic,
        Rail,
        Plasma,
        SMG,
        Megabot
    }
}
