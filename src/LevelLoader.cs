/*
 * The level loader, which the mothership's root fills with its dependencies at its start; the
 * code asks nothing of it.
 */
internal sealed class LevelLoader
{
}
