/*
 * Holds a string script value: the untyped accessors cast to and from string, Clone copies value
 * and value type, and ConvertFrom accepts only String or Object sources.
 */
using System;
using UnityEngine;

internal sealed class StringParameterValue:TypedValue
{
	public string GetValue()
	{
		return value;
	}

	public void SetValue(string newValue)
	{
		value = newValue;
	}

	public override object GetValue2()
	{
		return GetValue();
	}

	public override void SetValue2(object newValue)
	{
		SetValue((string)newValue);
	}

	public override ValueKind GetTypeCode()
	{
		return ValueKind.String;
	}

	public override TypedValue ConvertFrom(TypedValue source)
	{
		// The value type changes even when an unsupported kind then throws; an Object source
		// holding a non-string throws InvalidCastException.
		SetValueType(source.GetValueType());
		switch (source.GetTypeCode())
		{
		case ValueKind.String:
			SetValue(((StringParameterValue)source).GetValue());
			break;
		case ValueKind.Object:
			SetValue((string)((ObjectValue)source).GetObject());
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		return this;
	}

	public override TypedValue Clone()
	{
		var copy = new StringParameterValue();
		copy.SetValue(value);
		copy.SetValueType(GetValueType());
		return copy;
	}

	string value;
}
