/*
 * SessionState2's battle settings: the respawn times (respawnTimeData), the fusion tower upgrades (fusionTowersData) and
 * the load balancing groups.
 */
internal static partial class SessionState2
{
    public static PlayerProfile respawnTimeData;
    public static FusionTowersData fusionTowersData;
    public static PlayerData LoadBalancingData;
}
