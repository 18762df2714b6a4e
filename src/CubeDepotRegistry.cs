/*
 * Holds the cube depot view once it has registered itself, so that the depot screen can show and
 * hide it.
 */
internal sealed class CubeDepotRegistry
{
    public CubeDepot Cube { get; set; }
}
