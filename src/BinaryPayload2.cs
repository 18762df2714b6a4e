/// <summary>
/// Sealed class whose only member is a constructor taking a byte array.
/// </summary>
internal sealed class BinaryPayload2
{
	public BinaryPayload2(byte[] data)
	{
	}
}
