/*
 * The names of the players in the battle by player id.
 */
using System.Collections.Generic;

internal sealed class ActionBridge
{
    readonly Dictionary<int, string> _names = new Dictionary<int, string>();

    public void SetName(int playerId, string name)
    {
        _names[playerId] = name;
    }

    public bool TryGetName(int playerId, out string name)
    {
        return _names.TryGetValue(playerId, out name);
    }

    public string GetName(int playerId)
    {
        string name;
        return _names.TryGetValue(playerId, out name) ? name : string.Empty;
    }

    public string GetLabel(int playerId)
    {
        return GetName(playerId);
    }

    public string GetPlayerName(int playerId)
    {
        return GetName(playerId);
    }

    public void RemoveLabel(int playerId)
    {
        _names.Remove(playerId);
    }

    public bool ContainsLabel(string name)
    {
        return _names.ContainsValue(name);
    }
}
