/*
 * A child entry of a fabric part (IFabricPart.GetChildren), and the kinds of type modifier
 * (array, by-reference, pointer) a type name can carry.
 */
internal sealed class FabricChild
{
    public IFabricPart part;
}

internal enum ModifierKind
{
    Array,
    ByRef,
    Pointer,
}
