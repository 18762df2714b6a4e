/*
 * SessionState2's battle settings: the respawn times (efl), the fusion tower upgrades (efj) and
 * the load balancing groups.
 */
internal static partial class SessionState2
{
    public static PlayerProfile efl;
    public static FusionTowersData efj;
    public static PlayerData LoadBalancingData;
}
