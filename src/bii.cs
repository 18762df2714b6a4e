/*
 * One definition of the ResourceCatalog: the resource's hashed id and its kind.
 */
internal sealed class bii
{
    public readonly int id;

    public readonly afq kind;

    public bii(int id, afq kind)
    {
        this.id = id;
        this.kind = kind;
    }
}
