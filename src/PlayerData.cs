/*
 * The server's load balancing table: for each tier group (numbered from 1) the entries of that
 * group, and the balancing ratio. The copy constructor hands callers their own copy.
 */
using System.Collections.Generic;

internal sealed class PlayerData
{
    public Dictionary<uint, List<uint>> EntriesByTier;

    public float Ratio;

    public PlayerData()
    {
    }

    public PlayerData(PlayerData other)
    {
        EntriesByTier = new Dictionary<uint, List<uint>>();
        foreach (KeyValuePair<uint, List<uint>> group in other.EntriesByTier)
        {
            EntriesByTier.Add(group.Key, new List<uint>(group.Value));
        }
        Ratio = other.Ratio;
    }
}
