/// <summary>
/// Empty sealed class with only a parameterless constructor and no state or behavior.
/// </summary>
internal sealed class BootstrapPlaceholder
{
	public BootstrapPlaceholder()
	{
	}
}
