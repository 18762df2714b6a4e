/*
 * Holds a 16-bit signed integer script value of kind CountVariable: the untyped accessors convert
 * to and from boxed values, Clone copies value and value type, and ConvertFrom casts from the
 * numeric kinds and converts from Bool, Object and Flag. Unknown kinds throw
 * ArgumentOutOfRangeException.
 */
using System;

internal sealed class CountVariable : TypedValue
{
    private short _value;

    public short GetValue()
    {
        return _value;
    }

    public void SetValue(short value)
    {
        _value = value;
    }

    public override object GetValue2()
    {
        return GetValue();
    }

    public override void SetValue2(object value)
    {
        SetValue(Convert.ToInt16(value));
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.CountVariable;
    }

    public override TypedValue ConvertFrom(TypedValue other)
    {
        SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
            case ValueKind.Decimal:
                SetValue((short)((DecimalValue)other).GetValue());
                break;
            case ValueKind.Float:
                SetValue((short)((FloatVariant)other).GetFloatValue());
                break;
            case ValueKind.Integer:
                SetValue((short)((IntegerValue)other).GetValue());
                break;
            case ValueKind.CountVariable:
                SetValue(((CountVariable)other).GetValue());
                break;
            case ValueKind.NativePointer:
                SetValue((short)((NativePointerValue)other).GetValue());
                break;
            case ValueKind.CountValue:
                SetValue((short)((CountValue)other).GetValue());
                break;
            case ValueKind.SByte:
                SetValue((short)((SByteValue)other).GetValue());
                break;
            case ValueKind.UShort:
                SetValue((short)((ByteValue)other).GetUShortValue());
                break;
            case ValueKind.Distance:
                SetValue((short)((DistanceValue)other).GetValue());
                break;
            case ValueKind.ULong:
                SetValue((short)((ULongValue)other).GetValue());
                break;
            case ValueKind.IntPtr:
                SetValue((short)(long)((IntPtrValue)other).GetHandle());
                break;
            case ValueKind.Point:
                SetValue((short)(ulong)((PointVariable)other).GetValue());
                break;
            case ValueKind.Bool:
                SetValue(Convert.ToInt16(((BoolVariable)other).GetBoolValue()));
                break;
            case ValueKind.Object:
                SetValue(Convert.ToInt16(((ObjectValue)other).GetObject()));
                break;
            case ValueKind.Flag:
                SetValue(Convert.ToInt16((object)((FlagValue)other).GetValue()));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    public override TypedValue Clone()
    {
        CountVariable copy = new CountVariable();
        copy.SetValue(_value);
        copy.SetValueType(GetValueType());
        return copy;
    }
}
