/// <summary>
/// Orders for sorting items by combat, cosmetic, added or robot ranking.
/// </summary>
public enum ItemSortMode
{
    COMBAT_RATING,
    COSMETIC_RATING,
    ADDED,
    ROBOT_RANKING
}
