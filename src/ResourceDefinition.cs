/*
 * One definition of the ResourceCatalog: the resource's hashed id and its kind.
 */
internal sealed class ResourceDefinition
{
    public readonly int id;

    public readonly ResourceKind kind;

    public ResourceDefinition(int id, ResourceKind kind)
    {
        this.id = id;
        this.kind = kind;
    }
}
