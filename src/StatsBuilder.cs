/*
 * The statistics of the machines in a battle. The battle's composition root makes it; nothing in
 * the code asks it for anything yet.
 */
internal sealed class StatsBuilder
{
}
