/*
 * Stand-in for the GameAnalytics SDK's GA_Submit: the category of a queued analytics item and the
 * item itself. Plain: items are kept in Recorded and written to the log, never sent.
 */
using System.Collections.Generic;

public static class GA_Submit
{
    public enum CategoryType
    {
        GA_User,
        GA_Event,
        GA_Log,
        GA_Purchase,
        GA_Error
    }

    public struct Item
    {
        public CategoryType Type;
        public Dictionary<string, object> Parameters;
        public float AddTime;
        public int Count;
    }

    private static readonly List<Item> _recorded = new List<Item>();

    public static IList<Item> Recorded
    {
        get { return _recorded.AsReadOnly(); }
    }

    internal static void Record(CategoryType type, string name, object value)
    {
        Item item = new Item();
        item.Type = type;
        item.Parameters = new Dictionary<string, object>();
        item.Parameters["name"] = name;
        if (value != null)
        {
            item.Parameters["value"] = value;
        }
        item.AddTime = UnityEngine.Time.time;
        item.Count = 1;
        _recorded.Add(item);
        UnityEngine.Debug.Log("GA " + type + ": " + name + (value != null ? " = " + value : string.Empty));
    }
}
