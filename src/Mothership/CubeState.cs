/*
 * The states a tech tree node is shown in; None until the layout first sets one.
 */
namespace Mothership
{
    internal enum CubeState
    {
        None,
        Locked,
        Unlockable,
        NonPremium,
        Unlocked,
        PlayerLevelLocked,
    }
}
