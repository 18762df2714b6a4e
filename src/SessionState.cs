/*
 * Keeps one current session, which each Begin replaces. GetInstance returns null until Begin has
 * run.
 */
using System.Collections.Generic;

internal sealed class SessionState
{
    private static SessionState _instance;
    private string _name;
    private List<object> _items;

    private SessionState()
    {
    }

    public string GetName()
    {
        return _name;
    }

    public void SetName(string name)
    {
        _name = name;
    }

    public List<object> GetItems()
    {
        return _items;
    }

    public void SetItems(List<object> items)
    {
        _items = items;
    }

    public static void Begin(string name)
    {
        SessionState state = new SessionState();
        state.SetName(name);
        // Without items, the session starts with an empty list rather than null.
        state.SetItems(new List<object>());
        _instance = state;
    }

    public static void Begin(string name, List<object> items)
    {
        SessionState state = new SessionState();
        state.SetName(name);
        // The caller's list itself is stored, so later changes to it show in the session.
        state.SetItems(items);
        _instance = state;
    }

    public static SessionState GetInstance()
    {
        return _instance;
    }
}
