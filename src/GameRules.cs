/*
 * The rules a match is played by, handed with its MatchInfo. The test-mode match the screens start
 * is played by the default rules, which hold nothing of their own.
 */
internal sealed class GameRules
{
}
