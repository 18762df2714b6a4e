/// <summary>
/// Pairs a chat message with an array of names; both are set once, at construction.
/// </summary>
internal struct ItemEntry
{
	public ItemEntry(ChatMessage item, string[] names)
	{
		this.Item = item;
		this.Names = names;
	}

    public readonly ChatMessage Item;
    public readonly string[] Names;
}
