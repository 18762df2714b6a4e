/// <summary>
/// Holds an untyped object as a TypedValue. ConvertFrom takes the other value's type and its
/// GetValue2 result. Clone copies only the reference, so both copies point at the same object.
/// </summary>
internal sealed class ObjectValue : TypedValue
{
	private object _value;

	public object GetObject()
	{
		return _value;
	}

	public void SetObject(object value)
	{
		_value = value;
	}

	public override object GetValue2()
	{
		return GetObject();
	}

	public override void SetValue2(object value)
	{
		SetObject(value);
	}

	public override ValueKind GetTypeCode()
	{
		return ValueKind.Object;
	}

	public override TypedValue ConvertFrom(TypedValue other)
	{
		SetValueType(other.GetValueType());
		SetObject(other.GetValue2());
		return this;
	}

	public override TypedValue Clone()
	{
		ObjectValue copy = new ObjectValue();
		copy.SetObject(_value);
		copy.SetValueType(GetValueType());
		return copy;
	}
}
