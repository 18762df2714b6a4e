/*
 * Holds a single char behind the TypedValue interface and reports ValueKind.Char. It exposes the
 * char both typed, through GetChar and SetChar, and boxed, through GetValue2 and SetValue2.
 * ConvertFrom reads another TypedValue according to the kind it reports and casts its number,
 * handle or object to a char. Clone yields a separate instance with the same char and value type.
 */
using System;

internal sealed class CharValue : TypedValue
{
    private char value;

    public char GetChar()
    {
        return value;
    }

    public void SetChar(char newValue)
    {
        value = newValue;
    }

    public override object GetValue2()
    {
        return GetChar();
    }

    public override void SetValue2(object newValue)
    {
        // Convert.ToChar does the conversion, so the boxed object must be convertible to a char.
        SetChar(Convert.ToChar(newValue));
    }

    public override ValueKind GetTypeCode()
    {
        return ValueKind.Char;
    }

    /// <summary>
    /// The source's value type is copied before the value, so this instance afterwards reports the
    /// source's type. It returns itself so calls can be chained.
    /// </summary>
    public override TypedValue ConvertFrom(TypedValue other)
    {
        SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
        case ValueKind.Int:
            // Numeric kinds are cast straight to a UTF-16 code unit, so an int holding 65 becomes
            // 'A'.
            SetChar((char)((IntegerValue)other).GetValue());
            break;
        case ValueKind.UInt:
            SetChar((char)((CountVariable)other).GetValue());
            break;
        case ValueKind.NativePointer:
            SetChar((char)((NativePointerValue)other).GetValue());
            break;
        case ValueKind.CountValue:
            SetChar((char)((CountValue)other).GetValue());
            break;
        case ValueKind.SByte:
            SetChar((char)((SByteValue)other).GetValue());
            break;
        case ValueKind.Byte:
            SetChar((char)((ByteValue)other).GetUShortValue());
            break;
        case ValueKind.Distance:
            SetChar((char)((DistanceValue)other).GetValue());
            break;
        case ValueKind.ULong:
            SetChar((char)((ULongValue)other).GetValue());
            break;
        case ValueKind.IntPtr:
            // The handle is narrowed to int first and then to char.
            SetChar((char)(int)((IntPtrValue)other).GetHandle());
            break;
        case ValueKind.UIntPtr:
            SetChar((char)(uint)((PointVariable)other).GetValue());
            break;
        case ValueKind.Bool:
            SetChar(Convert.ToChar(((BoolVariable)other).GetBoolValue()));
            break;
        case ValueKind.Object:
            SetChar(Convert.ToChar(((ObjectValue)other).GetObject()));
            break;
        case ValueKind.Enum:
            SetChar(Convert.ToChar(((FlagValue)other).GetValue()));
            break;
        case ValueKind.Char:
            SetChar(((CharValue)other).GetChar());
            break;
        default:
            // Any kind without a case here, including kinds added to ValueKind later, is rejected
            // instead of being left unconverted.
            throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    /// <summary>
    /// The copy gets the char and the value type, so later changes to either object do not reach
    /// the other.
    /// </summary>
    public override TypedValue Clone()
    {
        var copy = new CharValue();
        copy.SetChar(value);
        copy.SetValueType(GetValueType());
        return copy;
    }
}
