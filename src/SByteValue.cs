/*
 * Boxes a single sbyte inside the TypedValue family. SetValue2 takes an untyped object: the listed
 * numeric types are cast directly, and everything else goes through Convert.ToSByte. ConvertFrom
 * first copies the source's value type, then reads the source according to its type code. Clone
 * produces an independent copy with the same value and value type.
 */
using System;
internal sealed class SByteValue : TypedValue
{
    private sbyte _value;

    public SByteValue()
    {
    }


    public sbyte GetValue()
    {
        return _value;
    }

    public void SetValue(sbyte v)
    {
        _value = v;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override object GetValue2()
    {
        return GetValue();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override void SetValue2(object c)
    {
        // In C#'s default unchecked context these integer casts keep only the low 8 bits, so byte
        // 200 becomes -56 and int 300 becomes 44.
        if (c is byte byteValue) { SetValue((sbyte)byteValue); return; }
        if (c is short shortValue) { SetValue((sbyte)shortValue); return; }
        if (c is int intValue) { SetValue((sbyte)intValue); return; }
        if (c is long longValue) { SetValue((sbyte)longValue); return; }

        if (c is ushort ushortValue) { SetValue((sbyte)ushortValue); return; }
        if (c is uint uintValue) { SetValue((sbyte)uintValue); return; }
        if (c is ulong ulongValue) { SetValue((sbyte)ulongValue); return; }

        // Float and double casts truncate toward zero, for example 3.9 gives 3 and -3.9 gives -3.
        if (c is float floatValue) { SetValue((sbyte)floatValue); return; }
        if (c is double doubleValue) { SetValue((sbyte)doubleValue); return; }

        // A boxed sbyte, decimal, string or bool ends up here. Convert range-checks and throws
        // OverflowException instead of wrapping, and a null object becomes 0.
        SetValue(System.Convert.ToSByte(c));
    }

    public override TypedValue Clone()
    {
        SByteValue n = new SByteValue();
        n.SetValue(_value);
        // The copy gets the value type too, so it matches the source in both fields.
        n.SetValueType(GetValueType());
        return n;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override ValueKind GetTypeCode()
    {
        // Reporting SByte lets another SByteValue's ConvertFrom take the direct copy branch below.
        return ValueKind.SByte;
    }

    public override TypedValue ConvertFrom(TypedValue n)
    {
        // The value type is replaced before the switch, so it is already changed if the default
        // case throws.
        SetValueType(n.GetValueType());
        switch (n.GetTypeCode())
        {
            case ValueKind.Bool:
                // true becomes 1 and false becomes 0.
                SetValue(System.Convert.ToSByte(((BoolVariable)n).GetBoolValue()));
                break;
            case ValueKind.SByte:
                SetValue(((SByteValue)n).GetValue());
                break;
            case ValueKind.Flag:
                SetValue(System.Convert.ToSByte(((FlagValue)n).GetValue()));
                break;
            case ValueKind.Integer:
                SetValue((sbyte)((IntegerValue)n).GetValue());
                break;
            case ValueKind.CountVariable:
                SetValue((sbyte)((CountVariable)n).GetValue());
                break;
            case ValueKind.NativePointer:
                SetValue((sbyte)((NativePointerValue)n).GetValue());
                break;
            case ValueKind.UShort:
                SetValue((sbyte)((ByteValue)n).GetUShortValue());
                break;
            case ValueKind.Distance:
                SetValue((sbyte)((DistanceValue)n).GetValue());
                break;
            case ValueKind.CountValue:
                SetValue((sbyte)((CountValue)n).GetValue());
                break;
            case ValueKind.ULong:
                SetValue((sbyte)((ULongValue)n).GetValue());
                break;
            case ValueKind.Object:
                // Uses the same Convert path as SetValue2's fallback, so null gives 0 and
                // out-of-range numbers throw.
                SetValue(System.Convert.ToSByte(((ObjectValue)n).GetObject()));
                break;
            case ValueKind.IntPtr:
                // Narrowed to int first and then to sbyte, so only the handle's low byte survives.
                SetValue((sbyte)(int)((IntPtrValue)n).GetHandle());
                break;
            case ValueKind.Float:
                SetValue((sbyte)((FloatVariant)n).GetFloatValue());
                break;
            case ValueKind.Decimal:
                SetValue((sbyte)((DecimalValue)n).GetValue());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
