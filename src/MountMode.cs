/// <summary>
/// Two mounting orientations: vertical holds value zero and horizontal holds one.
/// </summary>
public enum MountMode
{
    MountVertical,
    MountHorizontal
}
