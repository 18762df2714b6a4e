/// <summary>
/// Abstract base for a boxed value that reports its ValueKind, converts from other TypedValues and
/// clones itself. It also stores a System.Type set through SetValueType, and HasValueCopySemantic
/// defaults to false.
/// </summary>
internal abstract class TypedValue
{
    private System.Type valueType;

    public abstract object GetValue2();

    public abstract void SetValue2(object value);

    public virtual bool HasValueCopySemantic()
    {
        return false;
    }

    public abstract ValueKind GetTypeCode();

    public abstract TypedValue ConvertFrom(TypedValue other);

    public abstract TypedValue Clone();

    public System.Type GetValueType()
    {
        return valueType;
    }

    public void SetValueType(System.Type type)
    {
        valueType = type;
    }
}
