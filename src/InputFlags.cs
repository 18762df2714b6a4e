/// <summary>
/// Holds three independent boolean flags, set together by the constructor and writable afterwards.
/// </summary>
internal sealed class InputFlags
{
	internal bool Primary;

	internal bool Secondary;

	internal bool Tertiary;

	internal InputFlags(bool primary, bool secondary, bool tertiary)
	{
		Primary = primary;
		Secondary = secondary;
		Tertiary = tertiary;
	}
}
