/*
 * A handle kept by ComponentRegistry for each registered id or weapon group: the value it was
 * registered with.
 */
internal sealed class ComponentHandle
{
    public readonly int value;

    public ComponentHandle(int value)
    {
        this.value = value;
    }
}
