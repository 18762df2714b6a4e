/*
 * Holds a 32-bit unsigned integer script value of kind Distance: the untyped accessors convert to
 * and from boxed values, Clone copies value and value type, and ConvertFrom casts from the numeric
 * kinds and converts from Bool, Object and Flag. Unknown kinds throw ArgumentOutOfRangeException.
 */
using System;

internal sealed class DistanceValue : TypedValue
{
    private uint _value;

    public uint GetValue()
    {
        return _value;
    }

    public void SetValue(uint value)
    {
        _value = value;
    }

    public override object GetValue2()
    {
        return GetValue();
    }

    public override void SetValue2(object value)
    {
        SetValue(Convert.ToUInt32(value));
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.Distance;
    }

    public override TypedValue ConvertFrom(TypedValue other)
    {
        SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
            case ValueKind.Decimal:
                SetValue((uint)((DecimalValue)other).GetValue());
                break;
            case ValueKind.Float:
                SetValue((uint)((FloatVariant)other).GetFloatValue());
                break;
            case ValueKind.Integer:
                SetValue((uint)((IntegerValue)other).GetValue());
                break;
            case ValueKind.CountVariable:
                SetValue((uint)((CountVariable)other).GetValue());
                break;
            case ValueKind.NativePointer:
                SetValue((uint)((NativePointerValue)other).GetValue());
                break;
            case ValueKind.CountValue:
                SetValue((uint)((CountValue)other).GetValue());
                break;
            case ValueKind.SByte:
                SetValue((uint)((SByteValue)other).GetValue());
                break;
            case ValueKind.UShort:
                SetValue((uint)((ByteValue)other).GetUShortValue());
                break;
            case ValueKind.Distance:
                SetValue(((DistanceValue)other).GetValue());
                break;
            case ValueKind.ULong:
                SetValue((uint)((ULongValue)other).GetValue());
                break;
            case ValueKind.IntPtr:
                SetValue((uint)(long)((IntPtrValue)other).GetHandle());
                break;
            case ValueKind.Point:
                SetValue((uint)(ulong)((PointVariable)other).GetValue());
                break;
            case ValueKind.Bool:
                SetValue(Convert.ToUInt32(((BoolVariable)other).GetBoolValue()));
                break;
            case ValueKind.Object:
                SetValue(Convert.ToUInt32(((ObjectValue)other).GetObject()));
                break;
            case ValueKind.Flag:
                SetValue(Convert.ToUInt32((object)((FlagValue)other).GetValue()));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    public override TypedValue Clone()
    {
        DistanceValue copy = new DistanceValue();
        copy.SetValue(_value);
        copy.SetValueType(GetValueType());
        return copy;
    }
}
