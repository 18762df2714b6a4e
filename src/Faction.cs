/*
 * Which side of the battle something belongs to, seen from the local player; a fusion tower no
 * team holds is neutral.
 */
internal enum Faction
{
    Friend,
    Enemy,
    Neutral,
}
