/*
 * Float-holding TypedValue that can clone itself and convert from other value kinds. ConvertFrom
 * takes the source's value type, then reads the source's payload by its kind code, stores it as a
 * float and returns itself.
 */
using System;

internal sealed class FloatVariant : TypedValue {
    private float _value;

    public float GetFloatValue() {
        return _value;
    }

    public void SetFloatValue(float value) {
        _value = value;
    }

    public override object GetValue2() {
        return GetFloatValue();
    }

    public override void SetValue2(object obj) {
        // Convert.ToSingle accepts any IConvertible, so a boxed int is converted and a numeric
        // string parsed rather than cast.
        SetFloatValue(Convert.ToSingle(obj));
    }

    public override TypedValue Clone() {
        FloatVariant dataSim = new FloatVariant();
        dataSim.SetFloatValue(_value);
        // The clone keeps both the value and the value type tag.
        dataSim.SetValueType(this.GetValueType());
        return dataSim;
    }

    public override ValueKind GetTypeCode() {
        return ValueKind.Float;
    }

    public override TypedValue ConvertFrom(TypedValue dataSim) {
        // The value type is copied before the switch, so it changes even when an unlisted kind
        // makes the method throw ArgumentOutOfRangeException.
        this.SetValueType(dataSim.GetValueType());
        switch (dataSim.GetTypeCode()) {
            case ValueKind.Float:
                SetFloatValue(((FloatVariant)dataSim).GetFloatValue());
                break;
            case ValueKind.Integer:
                SetFloatValue(((IntegerValue)dataSim).GetValue());
                break;
            case ValueKind.CountVariable:
                SetFloatValue(((CountVariable)dataSim).GetValue());
                break;
            case ValueKind.NativePointer:
                SetFloatValue(((NativePointerValue)dataSim).GetValue());
                break;
            case ValueKind.Count:
                SetFloatValue(((CountValue)dataSim).GetValue());
                break;
            case ValueKind.SByte:
                SetFloatValue(((SByteValue)dataSim).GetValue());
                break;
            case ValueKind.Byte:
                SetFloatValue(((ByteValue)dataSim).GetUShortValue());
                break;
            case ValueKind.Distance:
                SetFloatValue((float)((DistanceValue)dataSim).GetValue());
                break;
            case ValueKind.ULong:
                // Large ulong and decimal values lose precision as float: above 2^24, not every
                // integer is representable.
                SetFloatValue((float)((ULongValue)dataSim).GetValue());
                break;
            case ValueKind.Decimal:
                SetFloatValue((float)((DecimalValue)dataSim).GetValue());
                break;
            case ValueKind.Flag:
                SetFloatValue(Convert.ToSingle(((FlagValue)dataSim).GetValue()));
                break;
            case ValueKind.Object:
                SetFloatValue((float)((ObjectValue)dataSim).GetObject());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
