/*
 * The robot shop's data loader, bound in the mothership context. The shop's data is loaded by the
 * shop's own parts (RobotShopController, RobotShopCommunityPresenter, AmmoStore), so it holds
 * nothing of its own.
 */
internal sealed class RobotShopDataLoader
{
}
