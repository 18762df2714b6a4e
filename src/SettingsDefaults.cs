/*
 * A single shared string-to-string map that starts empty; readonly fixes only the reference, not
 * the contents.
 */
using System.Collections.Generic;

#pragma warning disable

#pragma warning restore
internal static class SettingsDefaults
{
    public static readonly Dictionary<string, string> lookup = new Dictionary<string, string>();
}
