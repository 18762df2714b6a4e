/*
 * Points at one element of an Array through an index vector, reads and writes it with
 * Array.GetValue and SetValue, and can copy, convert or compare such references.
 */
using System;

internal sealed class ArrayElementRef : SerializableValue
{
	private Array _array;
	private int[] _indices;

	public Array GetArray()
	{
		return _array;
	}

	public void SetArray(Array array)
	{
		_array = array;
	}

	public int[] GetIndices()
	{
		return _indices;
	}

	public void SetIndices(int[] indices)
	{
		_indices = indices;
	}

	public override object ReadValue()
	{
		return GetArray().GetValue(GetIndices());
	}

	public override void WriteValue(object value)
	{
		GetArray().SetValue(value, GetIndices());
	}

	/// <summary>
	/// The copy shares the same array and index array instances, so changing an element through
	/// either reference changes it for both.
	/// </summary>
	public override TypedValue Clone()
	{
		ArrayElementRef copy = new ArrayElementRef();
		copy.SetArray(GetArray());
		copy.SetIndices(GetIndices());
		copy.SetObjectType(GetObjectType());
		copy.SetValueType(GetValueType());
		return copy;
	}

	public override ValueKind GetTypeCode()
	{
		return ValueKind.ArrayElement;
	}

	/// <summary>
	/// Only another array-element reference can be converted. Any other kind throws
	/// ArgumentOutOfRangeException, but only after the value type has already been copied.
	/// </summary>
	public override TypedValue ConvertFrom(TypedValue other)
	{
		SetValueType(other.GetValueType());
		ValueKind kind = other.GetTypeCode();
		if (kind == ValueKind.ArrayElement)
		{
			ArrayElementRef source = (ArrayElementRef)other;
			SetArray(source.GetArray());
			SetIndices(source.GetIndices());
			SetObjectType(source.GetObjectType());
		}
		else
		{
			throw new ArgumentOutOfRangeException();
		}
		return this;
	}

	/// <summary>
	/// Two references are equal only when they hold the very same array instance and matching
	/// indices.
	/// </summary>
	public override bool IsSameAs(SerializableValue other)
	{
		ArrayElementRef otherRef = (ArrayElementRef)other;
		if (GetArray() == otherRef.GetArray())
		{
			return IndexArrayUtil.AreEqual(GetIndices(), otherRef.GetIndices());
		}
		return false;
	}
}
