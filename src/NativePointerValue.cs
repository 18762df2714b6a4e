/*
 * Holds a 32-bit integer script value of kind Int32, filled from boxed numbers by SetValue2 or
 * from other typed values by ConvertFrom.
 */
using System;
using UnityEngine;

internal sealed class NativePointerValue:TypedValue
{
	public int GetValue()
	{
		return value;
	}

	public void SetValue(int newValue)
	{
		value = newValue;
	}

	public override object GetValue2()
	{
		return GetValue();
	}

	public override void SetValue2(object newValue)
	{
		// Each boxed type is unboxed to its exact type before the int cast, because unboxing to
		// another type throws. The casts truncate toward zero and keep the low 32 bits, so float
		// 2.9 gives 2 and long 4294967297 gives 1.
		if (newValue is long)
		{
			SetValue((int)(long)newValue);
		}
		else if (newValue is ushort)
		{
			SetValue((ushort)newValue);
		}
		else if (newValue is uint)
		{
			SetValue((int)(uint)newValue);
		}
		else if (newValue is ulong)
		{
			SetValue((int)(ulong)newValue);
		}
		else if (newValue is float)
		{
			SetValue((int)(float)newValue);
		}
		else if (newValue is double)
		{
			SetValue((int)(double)newValue);
		}
		else
		{
			// Convert.ToInt32 rounds half to even and throws OverflowException when out of range.
			SetValue(Convert.ToInt32(newValue));
		}
	}

	public override TypedValue Clone()
	{
		var copy = new NativePointerValue();
		copy.SetValue(value);
		copy.SetValueType(GetValueType());
		return copy;
	}

	public override ValueKind GetTypeCode()
	{
		return ValueKind.Int32;
	}

	public override TypedValue ConvertFrom(TypedValue source)
	{
		// Taken before the switch, so the value type is replaced even when an unlisted kind
		// throws.
		SetValueType(source.GetValueType());
		ValueKind kind = source.GetTypeCode();
		switch (kind)
		{
		case ValueKind.Decimal:
			SetValue((int)((DecimalValue)source).GetValue());
			break;
		case ValueKind.Float:
			SetValue((int)((FloatVariant)source).GetFloatValue());
			break;
		case ValueKind.Integer:
			SetValue(((IntegerValue)source).GetValue());
			break;
		case ValueKind.Counter:
			SetValue(((CountVariable)source).GetValue());
			break;
		case ValueKind.Int32:
			SetValue(((NativePointerValue)source).GetValue());
			break;
		case ValueKind.Count:
			SetValue(Convert.ToInt32(((CountValue)source).GetValue()));
			break;
		case ValueKind.SByte:
			SetValue(((SByteValue)source).GetValue());
			break;
		case ValueKind.Byte:
			SetValue(((ByteValue)source).GetUShortValue());
			break;
		case ValueKind.Distance:
			SetValue((int)((DistanceValue)source).GetValue());
			break;
		case ValueKind.ULong:
			SetValue((int)((ULongValue)source).GetValue());
			break;
		case ValueKind.IntPtr:
			SetValue((int)(IntPtr)((IntPtrValue)source).GetHandle());
			break;
		case ValueKind.UIntPtr:
			SetValue((int)(uint)(UIntPtr)((PointVariable)source).GetValue());
			break;
		case ValueKind.Bool:
			// Convert.ToByte maps true to 1 and false to 0.
			SetValue(Convert.ToByte(((BoolVariable)source).GetBoolValue()));
			break;
		case ValueKind.Object:
			// A boxed double here rounds rather than truncating: 2.5 gives 2 and 3.5 gives 4.
			SetValue(Convert.ToInt32(((ObjectValue)source).GetObject()));
			break;
		case ValueKind.Flag:
			SetValue(Convert.ToInt32(((FlagValue)source).GetValue()));
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		return this;
	}

	int value;
}
