/// <summary>
/// Six per-face placement flags for a cube, all true by default.
/// </summary>
public class CubePlacementFaces
{
	public bool up = true;

	public bool down = true;

	public bool left = true;

	public bool right = true;

	public bool back = true;

	public bool front = true;
}
