/*
 * Holds a ushort and fills it from boxed primitives or from other typed values. SetValue2 unboxes
 * by the exact runtime type and casts; any other type goes through Convert.ToUInt16. ConvertFrom
 * copies the other value's value type, then picks a conversion by its type code and casts to the
 * concrete class for that code. Unknown codes throw ArgumentOutOfRangeException.
 */
using System;

sealed class ByteValue : TypedValue
{
    ushort _value;

    public ByteValue()
    {}

    public ushort GetUShortValue()
    {
        return _value;
    }

    public void SetUShortValue(ushort value)
    {
        _value = value;
    }

    public override object GetValue2()
    {
        return GetUShortValue();
    }

    /// <summary>
    /// Each type is tested before unboxing because a boxed value unboxes only as its exact type; a
    /// boxed int cannot unbox as short.
    /// </summary>
    public override void SetValue2(object value)
    {
        if (value is short)
        {
            // In the default unchecked context these casts wrap: -1 becomes 65535 and 70000
            // becomes 4464.
            SetUShortValue((ushort)(short)value);
            return;
        }

        if (value is int)
        {
            SetUShortValue((ushort)(int)value);
            return;
        }

        if (value is long)
        {
            SetUShortValue((ushort)(long)value);
            return;
        }

        if (value is uint)
        {
            SetUShortValue((ushort)(uint)value);
            return;
        }

        if (value is ulong)
        {
            SetUShortValue((ushort)(ulong)value);
            return;
        }

        if (value is float)
        {
            // Floating values are truncated toward zero, so 3.9 becomes 3.
            SetUShortValue((ushort)(float)value);
            return;
        }

        if (value is double)
        {
            SetUShortValue((ushort)(double)value);
            return;
        }

        // Unlike the casts above, Convert throws OverflowException on out-of-range input, and a
        // null reference gives 0.
        SetUShortValue(Convert.ToUInt16(value));
    }

    public override TypedValue Clone()
    {
        ByteValue copy = new ByteValue();

        copy.SetUShortValue(_value);
        // The value type is copied too, so the clone matches the source in both value and kind.
        copy.SetValueType(GetValueType());

        return copy;
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.UShort;
    }

    public override TypedValue ConvertFrom(TypedValue other)
    {
        // The value type is copied before the switch, so it stays changed even when an unknown
        // code throws.
        SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
            case ValueKind.Decimal:
                SetUShortValue((ushort)((DecimalValue)other).GetValue());
                break;
            case ValueKind.Float:
                SetUShortValue((ushort)((FloatVariant)other).GetFloatValue());
                break;
            case ValueKind.Integer:
                SetUShortValue(((IntegerValue)other).GetValue());
                break;
            case ValueKind.CountVariable:
                SetUShortValue((ushort)((CountVariable)other).GetValue());
                break;
            case ValueKind.NativePointer:
                SetUShortValue((ushort)((NativePointerValue)other).GetValue());
                break;
            case ValueKind.CountValue:
                SetUShortValue((ushort)((CountValue)other).GetValue());
                break;
            case ValueKind.SByte:
                SetUShortValue((ushort)((SByteValue)other).GetValue());
                break;
            case ValueKind.UShort:
                SetUShortValue(((ByteValue)other).GetUShortValue());
                break;
            case ValueKind.Distance:
                SetUShortValue((ushort)((DistanceValue)other).GetValue());
                break;
            case ValueKind.ULong:
                SetUShortValue((ushort)((ULongValue)other).GetValue());
                break;
            case ValueKind.IntPtr:
                // The handle is cast to int first and then narrowed to ushort.
                SetUShortValue((ushort)(int)((IntPtrValue)other).GetHandle());
                break;
            case ValueKind.UIntPtr:
                SetUShortValue((ushort)(uint)((PointVariable)other).GetValue());
                break;
            case ValueKind.Bool:
                // True gives 1 and false gives 0.
                SetUShortValue(Convert.ToByte(((BoolVariable)other).GetBoolValue()));
                break;
            case ValueKind.Object:
                // Object and Flag go through Convert, so out-of-range values throw here instead of
                // wrapping.
                SetUShortValue(Convert.ToUInt16(((ObjectValue)other).GetObject()));
                break;
            case ValueKind.Flag:
                SetUShortValue(Convert.ToUInt16((object)((FlagValue)other).GetValue()));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Returns this instance so calls can be chained.
        return this;
    }
}
