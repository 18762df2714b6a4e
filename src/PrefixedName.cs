/// <summary>
/// Holds a name, a weight and an ItemData2, storing the name after StripPrefix drops one leading
/// resolved prefix; names that lack the prefix stay unchanged.
/// </summary>
internal sealed class PrefixedName
{
	public string name;
	public float weight;
	public ItemData2 data;

	public PrefixedName(string name, float weight, ItemData2 data)
	{
		this.name = StripPrefix(name);
		this.weight = weight;
		this.data = data;
	}

	public static string StripPrefix(string value)
	{
		string prefix = StringResolver.ResolveString(85319259);

		if (value.StartsWith(prefix))
		{
			return value.Substring(prefix.Length);
		}

		return value;
	}
}
