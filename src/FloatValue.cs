/// <summary>
/// Immutable float holder; the second constructor copies another instance's value.
/// </summary>
internal sealed class FloatValue
{
	public readonly float Value;

	public FloatValue(float value)
	{
		this.Value = value;
	}

	public FloatValue(FloatValue toClone)
	{
		Value = toClone.Value;
	}
}
