/*
 * A special item as the server lists it: the name of its creator (the key of its localised
 * name), the preset it comes with, and the value it carries.
 */
internal sealed class ItemData
{
    public readonly string creator;

    public readonly string preset;

    public readonly uint teamID;

    public ItemData(string creator, string preset, uint teamID)
    {
        this.creator = creator;
        this.preset = preset;
        this.teamID = teamID;
    }
}
