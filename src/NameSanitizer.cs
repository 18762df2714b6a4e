using System.Linq;

internal static class NameSanitizer
{
    public static bool TryNormalizeName(ref string name)
    {
        if (StringUtil.ContainsAny(name, 
                StringResolver.ResolveString(85299643),
                StringResolver.ResolveString(85311495))
            || (name.StartsWith(StringResolver.ResolveString(85325951)) && name.Distinct().Count() == 1) || name.EndsWith(StringResolver.ResolveString(85325951)))
        {
            return false;
        }

        name = name.Replace(StringResolver.ResolveString(85275136), string.Empty);
        name = name.Replace(StringResolver.ResolveString(85318763), string.Empty);
        return true;
    }
}
