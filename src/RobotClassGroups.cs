/*
 * Lists robot classes in seven groups of six, one group per movement type, and tells the two
 * Megabot classes apart from the rest.
 */
using System.Collections.Generic;

internal sealed class RobotClassGroups
{
    /// <summary>
    /// Every group keeps the same weapon order: Plasma, Rail, then SMG (Interceptor among fliers),
    /// Nano, Tesla, Scout. An index therefore picks the same weapon family in each group. The list
    /// is public, static and mutable.
    /// </summary>
    public static List<List<RobotClass>> RobotGroups = new List<List<RobotClass>>
    {
        new List<RobotClass>
        {
            RobotClass.PlasmaBomber,
            RobotClass.RailFlier,
            RobotClass.Interceptor,
            RobotClass.NanoFlier,
            RobotClass.TeslaFlier,
            RobotClass.ScoutFlier
        },
        new List<RobotClass>
        {
            RobotClass.PlasmaHover,
            RobotClass.RailHover,
            RobotClass.SMGHover,
            RobotClass.NanoHover,
            RobotClass.TeslaHover,
            RobotClass.ScoutHover
        },
        new List<RobotClass>
        {
            RobotClass.PlasmaWalker,
            RobotClass.RailWalker,
            RobotClass.SMGWalker,
            RobotClass.NanoWalker,
            RobotClass.TeslaWalker,
            RobotClass.ScoutWalker
        },
        new List<RobotClass>
        {
            RobotClass.PlasmaTank,
            RobotClass.RailTank,
            RobotClass.SMGTank,
            RobotClass.NanoTank,
            RobotClass.TeslaTank,
            RobotClass.ScoutTank
        },
        new List<RobotClass>
        {
            RobotClass.PlasmaRotor,
            RobotClass.RailRotor,
            RobotClass.SMGRotor,
            RobotClass.NanoRotor,
            RobotClass.TeslaRotor,
            RobotClass.ScoutRotor
        },
        new List<RobotClass>
        {
            RobotClass.PlasmaCruiser,
            RobotClass.RailCruiser,
            RobotClass.SMGCruiser,
            RobotClass.NanoCruiser,
            RobotClass.TeslaCruiser,
            RobotClass.ScoutCruiser
        },
        new List<RobotClass>
        {
            RobotClass.PlasmaDrone,
            RobotClass.RailDrone,
            RobotClass.SMGDrone,
            RobotClass.NanoDrone,
            RobotClass.TeslaDrone,
            RobotClass.ScoutDrone
        }
    };

    /// <summary>
    /// True only for MegabotFlier and MegabotGround, neither of which appears in any group above.
    /// </summary>
    public static bool IsMegabot(RobotClass robotClass)
    {
        return robotClass == RobotClass.MegabotFlier || robotClass == RobotClass.MegabotGround;
    }
}
