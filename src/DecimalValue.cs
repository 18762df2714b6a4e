internal sealed class DecimalValue : TypedValue
{
    double _value = 0;
    
    public double GetValue() {return _value;}
    public void SetValue(double value) {_value = value;}
    
    public override object GetValue2() {return GetValue();}
    public override void SetValue2(object value) {SetValue(System.Convert.ToDouble(value));}
    public override TypedValue Clone() {
        DecimalValue copy = new DecimalValue();
        copy.SetValue(_value);
        copy.SetValueType(GetValueType());
        return copy;
    }
    
    public override ValueKind GetTypeCode() {return ValueKind.Double;}

    public override TypedValue ConvertFrom(TypedValue other) {
        SetValueType(other.GetValueType());

        switch (other.GetTypeCode()) {
            case ValueKind.Double:
                SetValue((other as DecimalValue).GetValue());
                break;
                
            case ValueKind.Float:
                SetValue((other as FloatVariant).GetFloatValue());
                break;
                
            case ValueKind.Int:
                SetValue((other as IntegerValue).GetValue());
                break;
                
            case ValueKind.UInt:
                SetValue((other as CountVariable).GetValue());
                break;
                
            case ValueKind.NativePointer:
                SetValue((other as NativePointerValue).GetValue());
                break;

            case ValueKind.Long:
                SetValue((other as CountValue).GetValue());
                break;
                
            case ValueKind.SByte:
                SetValue((other as SByteValue).GetValue());
                break;

            case ValueKind.Byte:
                SetValue((other as ByteValue).GetUShortValue());
                break;

            case ValueKind.Short:
                SetValue((other as DistanceValue).GetValue());
                break;

            case ValueKind.ULong:
                SetValue((other as ULongValue).GetValue());
                break;

            case ValueKind.Object:
                SetValue((double)(other as ObjectValue).GetObject());
                break;

            default:
                throw new System.ArgumentOutOfRangeException();
        }
        return this;
    }
}
