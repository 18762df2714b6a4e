/*
 * Holds a 64-bit signed integer script value of kind CountValue: the untyped accessors convert to
 * and from boxed values, Clone copies value and value type, and ConvertFrom casts from the numeric
 * kinds and converts from Bool, Object and Flag. Unknown kinds throw ArgumentOutOfRangeException.
 */
using System;

internal sealed class CountValue : TypedValue
{
    private long _value;

    public long GetValue()
    {
        return _value;
    }

    public void SetValue(long value)
    {
        _value = value;
    }

    public override object GetValue2()
    {
        return GetValue();
    }

    public override void SetValue2(object value)
    {
        SetValue(Convert.ToInt64(value));
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.CountValue;
    }

    public override TypedValue ConvertFrom(TypedValue other)
    {
        SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
            case ValueKind.Decimal:
                SetValue((long)((DecimalValue)other).GetValue());
                break;
            case ValueKind.Float:
                SetValue((long)((FloatVariant)other).GetFloatValue());
                break;
            case ValueKind.Integer:
                SetValue((long)((IntegerValue)other).GetValue());
                break;
            case ValueKind.CountVariable:
                SetValue((long)((CountVariable)other).GetValue());
                break;
            case ValueKind.NativePointer:
                SetValue((long)((NativePointerValue)other).GetValue());
                break;
            case ValueKind.CountValue:
                SetValue(((CountValue)other).GetValue());
                break;
            case ValueKind.SByte:
                SetValue((long)((SByteValue)other).GetValue());
                break;
            case ValueKind.UShort:
                SetValue((long)((ByteValue)other).GetUShortValue());
                break;
            case ValueKind.Distance:
                SetValue((long)((DistanceValue)other).GetValue());
                break;
            case ValueKind.ULong:
                SetValue((long)((ULongValue)other).GetValue());
                break;
            case ValueKind.IntPtr:
                SetValue((long)((IntPtrValue)other).GetHandle());
                break;
            case ValueKind.Point:
                SetValue((long)(ulong)((PointVariable)other).GetValue());
                break;
            case ValueKind.Bool:
                SetValue(Convert.ToInt64(((BoolVariable)other).GetBoolValue()));
                break;
            case ValueKind.Object:
                SetValue(Convert.ToInt64(((ObjectValue)other).GetObject()));
                break;
            case ValueKind.Flag:
                SetValue(Convert.ToInt64((object)((FlagValue)other).GetValue()));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    public override TypedValue Clone()
    {
        CountValue copy = new CountValue();
        copy.SetValue(_value);
        copy.SetValueType(GetValueType());
        return copy;
    }
}
