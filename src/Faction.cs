/*
 * Which side of the battle something belongs to, seen from the local player.
 */
internal enum Faction
{
    Friend,
    Enemy,
}
