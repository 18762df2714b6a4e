/*
 * What kind of target a physics layer holds, and which kinds of targets take damage: machines,
 * team bases and fusion towers are built of cubes that can be hit; the ground, props and shields
 * are not.
 */
internal static class TargetTypeUtility
{
    public static bool IsDamageable(TargetType targetType)
    {
        return targetType == TargetType.Player || targetType == TargetType.TeamBase || targetType == TargetType.FusionTower;
    }

    public static TargetType FromLayer(int layer)
    {
        if (layer == Layers.LayerIndex02 || layer == Layers.LayerIndex04 || layer == Layers.LayerIndex06)
        {
            return TargetType.Player;
        }
        if (layer == Layers.LayerIndex19)
        {
            return TargetType.TeamBase;
        }
        if (layer == Layers.LayerIndex21)
        {
            return TargetType.FusionTower;
        }
        if (layer == Layers.LayerIndex20)
        {
            return TargetType.FusionShield;
        }
        return TargetType.Environment;
    }
}
