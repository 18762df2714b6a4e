/*
 * The battle statistics' display mode.
 */
internal interface IStatsModeComponent
{
}

internal sealed class BattleStatsModeComponent : IStatsModeComponent
{
}
