/*
 * Holds an enum script value of kind Flag. The value type names the enum: numbers given to
 * SetValue2 or taken from the integer kinds in ConvertFrom become a member of that enum through
 * Enum.ToObject. Clone copies value and value type; unknown kinds throw
 * ArgumentOutOfRangeException.
 */
using System;

internal sealed class FlagValue : TypedValue
{
    private Enum _value;

    public Enum GetValue()
    {
        return _value;
    }

    public void SetValue(Enum value)
    {
        _value = value;
    }

    public override object GetValue2()
    {
        return GetValue();
    }

    public override void SetValue2(object value)
    {
        if (value is Enum)
        {
            SetValue((Enum)value);
            return;
        }

        SetValue((Enum)Enum.ToObject(GetValueType(), value));
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.Flag;
    }

    public override TypedValue ConvertFrom(TypedValue other)
    {
        SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
            case ValueKind.Flag:
                SetValue(((FlagValue)other).GetValue());
                break;
            case ValueKind.Object:
                SetValue2(((ObjectValue)other).GetObject());
                break;
            case ValueKind.SByte:
            case ValueKind.Integer:
            case ValueKind.CountVariable:
            case ValueKind.UShort:
            case ValueKind.NativePointer:
            case ValueKind.Distance:
            case ValueKind.CountValue:
            case ValueKind.ULong:
                SetValue2(other.GetValue2());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    public override TypedValue Clone()
    {
        FlagValue copy = new FlagValue();
        copy.SetValue(_value);
        copy.SetValueType(GetValueType());
        return copy;
    }
}
