/*
 * The kind of a bonus or change a battle request is about.
 */
internal enum ModifierType
{
    None,
    Destroyed,
    Build,
    BuildRequest,
    HealingAssist,
    KillBonus
}
