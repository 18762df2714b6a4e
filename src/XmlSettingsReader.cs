/*
 * Reads one named setting from an XML save file at a fixed resolved path. It first reads a node's
 * text and splices it into a second XPath query, then scans the matching nodes for one whose
 * attribute equals settingName. It returns false when the file is missing, no node matches, or the
 * matched text is empty.
 */
using System.IO;
using System.Xml;

internal static class XmlSettingsReader
{
    public static bool SaveFileExists()
    {
        return File.Exists(StringResolver.ResolveString(85251342));
    }
    public static bool TryGetSettingValue(string settingName, out string value)
    {
        if (!SaveFileExists())
        {
            Utility.Console.LogError(StringResolver.ResolveString(85251380));
            value = null;
            return false;
        }
        var src = new XmlDocument();
        // A null XmlResolver stops Load from fetching external resources such as DTDs or entities.
        src.XmlResolver = null;
        src.Load(StringResolver.ResolveString(85251342));
        // The file must contain this node; if SelectSingleNode finds nothing, it returns null and
        // reading InnerText throws.
        var text = src.SelectSingleNode(StringResolver.ResolveString(85251468)).InnerText;
        var xmlNodeList = src.SelectNodes(StringResolver.ResolveString(85251499) + text + StringResolver.ResolveString(85251162));
        foreach (XmlNode item in xmlNodeList)
        {
            // Every selected node must carry this attribute, since a missing one yields null
            // before .Value is read.
            if (item.Attributes[StringResolver.ResolveString(85251157)].Value == settingName)
            {
                value = item.InnerText;
                // The first matching node wins. If its text is empty, value is set to that empty
                // string but the method returns false.
                return !string.IsNullOrEmpty(value);
            }
        }
        value = null;
        return false;
    }
}
