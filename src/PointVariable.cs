/*
 * Holds an unsigned native-size (UIntPtr) script value of kind Point: the untyped accessors cast
 * to and from a boxed UIntPtr, Clone copies value and value type, and ConvertFrom takes Point and
 * Object sources or widens the unsigned integer kinds. Unknown kinds throw
 * ArgumentOutOfRangeException.
 */
using System;

internal sealed class PointVariable : TypedValue
{
    private UIntPtr _value;

    public UIntPtr GetValue()
    {
        return _value;
    }

    public void SetValue(UIntPtr value)
    {
        _value = value;
    }

    public override object GetValue2()
    {
        return GetValue();
    }

    public override void SetValue2(object value)
    {
        SetValue((UIntPtr)value);
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.Point;
    }

    public override TypedValue ConvertFrom(TypedValue other)
    {
        SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
            case ValueKind.Point:
                SetValue(((PointVariable)other).GetValue());
                break;
            case ValueKind.Distance:
                SetValue(new UIntPtr(((DistanceValue)other).GetValue()));
                break;
            case ValueKind.ULong:
                SetValue(new UIntPtr(((ULongValue)other).GetValue()));
                break;
            case ValueKind.Object:
                SetValue((UIntPtr)((ObjectValue)other).GetObject());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    public override TypedValue Clone()
    {
        PointVariable copy = new PointVariable();
        copy.SetValue(_value);
        copy.SetValueType(GetValueType());
        return copy;
    }
}
