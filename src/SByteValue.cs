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
        if (c is byte byteValue) { SetValue((sbyte)byteValue); return; }
        if (c is short shortValue) { SetValue((sbyte)shortValue); return; }
        if (c is int intValue) { SetValue((sbyte)intValue); return; }
        if (c is long longValue) { SetValue((sbyte)longValue); return; }

        if (c is ushort ushortValue) { SetValue((sbyte)ushortValue); return; }
        if (c is uint uintValue) { SetValue((sbyte)uintValue); return; }
        if (c is ulong ulongValue) { SetValue((sbyte)ulongValue); return; }

        if (c is float floatValue) { SetValue((sbyte)floatValue); return; }
        if (c is double doubleValue) { SetValue((sbyte)doubleValue); return; }

        SetValue(System.Convert.ToSByte(c));
    }

    public override TypedValue Clone()
    {
        SByteValue n = new SByteValue();
        n.SetValue(_value);
        n.SetValueType(GetValueType());
        return n;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override ValueKind GetTypeCode()
    {
        return ValueKind.Byte;
    }

    public override TypedValue ConvertFrom(TypedValue n)
    {
        SetValueType(n.GetValueType());
        switch (n.GetTypeCode())
        {
            case ValueKind.String:
                SetValue(System.Convert.ToSByte(((BoolVariable)n).GetBoolValue()));
                break;
            case ValueKind.Byte:
                SetValue(((SByteValue)n).GetValue());
                break;
            case ValueKind.ByteArray:
                SetValue(System.Convert.ToSByte(((FlagValue)n).rhq()));
                break;
            case ValueKind.Bool:
                SetValue((sbyte)((IntegerValue)n).svn());
                break;
            case ValueKind.Char:
                SetValue((sbyte)((CountVariable)n).zcj());
                break;
            case ValueKind.Double:
                SetValue((sbyte)((NativePointerValue)n).lwr());
                break;
            case ValueKind.Float:
                SetValue((sbyte)((ByteValue)n).iqu());
                break;
            case ValueKind.Int:
                SetValue((sbyte)((DistanceValue)n).nat());
                break;
            case ValueKind.Int64:
                SetValue((sbyte)((CountValue)n).kvd());
                break;
            case ValueKind.Short:
                SetValue((sbyte)((ULongValue)n).GetValue());
                break;
            case ValueKind.UInt:
                SetValue(System.Convert.ToSByte(((ObjectValue)n).GetObject()));
                break;
            case ValueKind.UInt64:
                SetValue((sbyte)(int)((IntPtrValue)n).GetHandle());
                break;
            case ValueKind.UShort:
                SetValue((sbyte)((FloatVariant)n).GetFloatValue());
                break;
            case ValueKind.IntArray:
                SetValue((sbyte)((DecimalValue)n).fyk());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
