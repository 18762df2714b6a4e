/// <summary>
/// Holds a single int that callers read and replace through a getter and a setter.
/// </summary>
internal sealed class IntHolder
{
	private int storedValue;

	public int GetValue()
	{
		return storedValue;
	}

	public void SetValue(int value)
	{
		storedValue = value;
	}
}
