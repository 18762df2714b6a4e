/*
 * A typed value that stores an unsigned 64-bit integer and converts into it from boxed numbers or
 * from other typed values. The listed numeric types use C# casts and anything else goes through
 * Convert.ToUInt64. ConvertFrom also copies its source's value type.
 */
using System;

internal sealed class ULongValue : TypedValue {
	private ulong _value;

	public ulong GetValue() {
		return _value;
	}

	public void SetValue(ulong value) {
		_value = value;
	}

	public override object GetValue2() {
		return GetValue();
	}

	public override void SetValue2(object value) {
		// For the integer cases, negative values wrap in an unchecked context, so a short of -1
		// becomes 18446744073709551615.
		if (value is short) {
			SetValue((ulong)(short)value);
			return;
		}
		if (value is int) {
			SetValue((ulong)(int)value);
			return;
		}
		if (value is long) {
			SetValue((ulong)(long)value);
			return;
		}
		// Floating values are truncated toward zero, so 3.9 becomes 3.
		if (value is float) {
			SetValue((ulong)(float)value);
			return;
		}
		if (value is double) {
			SetValue((ulong)(double)value);
			return;
		}
		// Other types go through Convert.ToUInt64, which gives 0 for null and throws for negative,
		// out-of-range or unconvertible values.
		SetValue(Convert.ToUInt64(value));
	}

	public override TypedValue Clone() {
		ULongValue clone = new ULongValue();
		clone.SetValue(_value);
		clone.SetValueType(GetValueType());
		return clone;
	}

	public override ValueKind GetTypeCode() {
		return ValueKind.ULong;
	}

	public override TypedValue ConvertFrom(TypedValue other) {
		SetValueType(other.GetValueType());
		switch (other.GetTypeCode()) {
		case ValueKind.Bool:
			// A bool becomes 1 or 0.
			SetValue(Convert.ToByte(((BoolVariable)other).GetBoolValue()));
			break;
		case ValueKind.Integer:
			SetValue(((IntegerValue)other).GetValue());
			break;
		case ValueKind.CountVariable:
			SetValue((ulong)((CountVariable)other).GetValue());
			break;
		case ValueKind.NativePointer:
			SetValue((ulong)((NativePointerValue)other).GetValue());
			break;
		case ValueKind.SByte:
			SetValue((ulong)((SByteValue)other).GetValue());
			break;
		case ValueKind.Byte:
			SetValue(((ByteValue)other).GetUShortValue());
			break;
		case ValueKind.Distance:
			SetValue(((DistanceValue)other).GetValue());
			break;
		case ValueKind.CountValue:
			SetValue((ulong)((CountValue)other).GetValue());
			break;
		case ValueKind.ULong:
			SetValue(((ULongValue)other).GetValue());
			break;
		case ValueKind.Flag:
			SetValue(Convert.ToUInt64((object)((FlagValue)other).GetValue()));
			break;
		case ValueKind.Object:
			SetValue(Convert.ToUInt64(((ObjectValue)other).GetObject()));
			break;
		case ValueKind.IntPtr:
			SetValue((ulong)(long)((IntPtrValue)other).GetHandle());
			break;
		case ValueKind.Point:
			SetValue((ulong)((PointVariable)other).GetValue());
			break;
		case ValueKind.Float:
			SetValue((ulong)((FloatVariant)other).GetFloatValue());
			break;
		case ValueKind.Decimal:
			SetValue((ulong)((DecimalValue)other).GetValue());
			break;
		// Any kind not listed here throws, and by then the value type has already been copied from
		// the source.
		default:
			throw new ArgumentOutOfRangeException();
		}
		return this;
	}
}
