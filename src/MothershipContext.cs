/*
 * The mothership scene's context: it builds the MainLevel composition root and hands it the
 * scene's objects.
 */
public sealed class MothershipContext : UnityContext<MainLevel>
{
}
