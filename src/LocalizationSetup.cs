using System.Collections.Generic;

internal static class LocalizationSetup
{
    public static void RegisterLocalizedStrings()
    {
        LocalizationKeyTable table = LocalizationKeyTable.Instance();

        Dictionary<string, string> strings = new Dictionary<string, string>();

        strings.Add(StringResolver.ResolveString(85239159), StringResolver.ResolveString(85239066));
        strings.Add(StringResolver.ResolveString(85239040), StringResolver.ResolveString(85239086));
        strings.Add(StringResolver.ResolveString(85239252), StringResolver.ResolveString(85239288));
        strings.Add(StringResolver.ResolveString(85239274), StringResolver.ResolveString(85239187));
        strings.Add(StringResolver.ResolveString(85239230), StringResolver.ResolveString(85239202));
        strings.Add(StringResolver.ResolveString(85238864), StringResolver.ResolveString(85238905));
        strings.Add(StringResolver.ResolveString(85238814), StringResolver.ResolveString(85298028));
        strings.Add(StringResolver.ResolveString(85238786), StringResolver.ResolveString(85238827));

        table.SetTable(strings);
    }
}
