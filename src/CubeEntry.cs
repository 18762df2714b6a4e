/*
 * One member of a platoon: the player's name and role (ready, queued for a battle, or only
 * invited so far).
 */
internal sealed class CubeEntry
{
    public enum MemberRole
    {
        Ready = 0,
        InQueue = 1,
        Invited = 2
    }

    public readonly string Name;

    public MemberRole Role;

    public CubeEntry(string name, MemberRole role)
    {
        Name = name;
        Role = role;
    }
}
