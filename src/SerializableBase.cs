/*
 * The base of the data blocks a component keeps (a text value, a target selection): each tells
 * which kind of component data it is.
 */
public abstract class SerializableBase
{
    public abstract ComponentKind GetKind();
}

public enum ComponentKind
{
    TargetSelection,
    Text,
}
