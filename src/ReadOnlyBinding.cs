using Svelto.ServiceLayer;

internal abstract class ReadOnlyBinding : TypedValue
{
    protected ReadOnlyBinding()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetValue2()
    {
        throw new System.InvalidOperationException();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetValue2(object value)
    {
        throw new System.InvalidOperationException();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool HasValueCopySemantic()
    {
        return true;
    }
}
