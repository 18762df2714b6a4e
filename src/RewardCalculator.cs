/*
 * The reward calculator as the mothership's root binds it; the code asks nothing of it.
 */
internal sealed class RewardCalculator
{
}
