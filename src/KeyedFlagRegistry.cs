/// <summary>
/// Keeps a set of selected player ids and a map of flags keyed by unique id. Register and
/// Unregister update both, but the two are not linked to each other, and the getters return the
/// live collections.
/// </summary>
internal class KeyedFlagRegistry
{
	#region properties
	System.Collections.Generic.HashSet<int> selectedIds = new System.Collections.Generic.HashSet<int>();

    public System.Collections.Generic.ICollection<int> GetSelectedIds()
    {
        return selectedIds;
    }

	System.Collections.Generic.Dictionary<string, bool> flags = new System.Collections.Generic.Dictionary<string, bool>();
    public System.Collections.Generic.Dictionary<string, bool> GetFlags()
    {
        return flags;
    }
	#endregion

	#region public methods
    public void Register(int playerId, string uniqueId)
	{
        selectedIds.Add(playerId);
        // Registering again resets an existing flag to false.
        flags[uniqueId] = false;
	}

    public void Unregister(int playerId, string uniqueId)
	{
        selectedIds.Remove(playerId);
        flags.Remove(uniqueId);
	}

	public bool IsSelected(int playerId)
	{
		return (selectedIds.Contains(playerId));
	}
	#endregion //public methods
}
