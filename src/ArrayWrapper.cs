/*
 * Wraps a System.Array as a TypedValue of kind Array. Clone gives the copy the same array
 * reference and value type, so no elements are copied. ConvertFrom copies the source's value type
 * first and then accepts only Array or Object sources.
 */
using System;

internal sealed class ArrayWrapper : TypedValue
{
    Array _array;

    public Array GetArray()
    {
        return _array;
    }

    public void SetArray(Array array)
    {
        _array = array;
    }

    public override object GetValue2()
    {
        return GetArray();
    }

    public override void SetValue2(object value)
    {
        SetArray((Array)value);
    }

    public override TypedValue Clone()
    {
        ArrayWrapper clone = new ArrayWrapper();
        clone.SetArray(_array);
        clone.SetValueType(GetValueType());
        return clone;
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.Array;
    }

    public override TypedValue ConvertFrom(TypedValue other)
    {
        SetValueType(other.GetValueType());

        // An Object source whose stored object is not an Array fails the cast. Any other kind
        // throws ArgumentOutOfRangeException, and by then the value type has already been copied.
        switch (other.GetTypeCode())
        {
            case ValueKind.Array:
                SetArray(((ArrayWrapper)other).GetArray());
                break;
            case ValueKind.Object:
                SetArray((Array)((ObjectValue)other).GetObject());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }
}
