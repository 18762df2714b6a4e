/*
 * A target a TargetSelectionData points at (its primary, final and fallback targets); the
 * selection only holds them.
 */
public sealed class PositionHandler
{
}
