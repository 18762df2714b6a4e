/*
 * What the player's input reports about a weapon's view each time it changes: nothing, or that
 * the weapon is hidden from the player's view, in which case its muzzle flashes are not shown.
 */
internal enum HitFlag
{
    None,
    Hidden
}
