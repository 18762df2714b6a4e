/// <summary>
/// Wraps a float fixed at construction, set either directly or copied from another holder.
/// </summary>
internal sealed class ValueHolder
{
	public readonly float Value;

	public ValueHolder(float value)
	{
		Value = value;
	}

	public ValueHolder(ValueHolder other)
	{
		Value = other.Value;
	}
}
