/*
 * Holds an 8-bit unsigned integer script value of kind Integer: the untyped accessors convert to
 * and from boxed values, Clone copies value and value type, and ConvertFrom casts from the numeric
 * kinds and converts from Bool, Object and Flag. Unknown kinds throw ArgumentOutOfRangeException.
 */
using System;

internal sealed class IntegerValue : TypedValue
{
    private byte _value;

    public byte GetValue()
    {
        return _value;
    }

    public void SetValue(byte value)
    {
        _value = value;
    }

    public override object GetValue2()
    {
        return GetValue();
    }

    public override void SetValue2(object value)
    {
        SetValue(Convert.ToByte(value));
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.Integer;
    }

    public override TypedValue ConvertFrom(TypedValue other)
    {
        SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
            case ValueKind.Decimal:
                SetValue((byte)((DecimalValue)other).GetValue());
                break;
            case ValueKind.Float:
                SetValue((byte)((FloatVariant)other).GetFloatValue());
                break;
            case ValueKind.Integer:
                SetValue(((IntegerValue)other).GetValue());
                break;
            case ValueKind.CountVariable:
                SetValue((byte)((CountVariable)other).GetValue());
                break;
            case ValueKind.NativePointer:
                SetValue((byte)((NativePointerValue)other).GetValue());
                break;
            case ValueKind.CountValue:
                SetValue((byte)((CountValue)other).GetValue());
                break;
            case ValueKind.SByte:
                SetValue((byte)((SByteValue)other).GetValue());
                break;
            case ValueKind.UShort:
                SetValue((byte)((ByteValue)other).GetUShortValue());
                break;
            case ValueKind.Distance:
                SetValue((byte)((DistanceValue)other).GetValue());
                break;
            case ValueKind.ULong:
                SetValue((byte)((ULongValue)other).GetValue());
                break;
            case ValueKind.IntPtr:
                SetValue((byte)(long)((IntPtrValue)other).GetHandle());
                break;
            case ValueKind.Point:
                SetValue((byte)(ulong)((PointVariable)other).GetValue());
                break;
            case ValueKind.Bool:
                SetValue(Convert.ToByte(((BoolVariable)other).GetBoolValue()));
                break;
            case ValueKind.Object:
                SetValue(Convert.ToByte(((ObjectValue)other).GetObject()));
                break;
            case ValueKind.Flag:
                SetValue(Convert.ToByte((object)((FlagValue)other).GetValue()));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    public override TypedValue Clone()
    {
        IntegerValue copy = new IntegerValue();
        copy.SetValue(_value);
        copy.SetValueType(GetValueType());
        return copy;
    }
}
