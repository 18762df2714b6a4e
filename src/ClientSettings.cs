/*
 * Client preferences: a free-form string map plus a locale, with sound and music on by default.
 */
using System.Collections.Generic;

internal sealed class ClientSettings
{
    public Dictionary<string, string> Values = new Dictionary<string, string>();

    public string Locale = StringResolver.ResolveString(85316904);

    public bool SoundEnabled = true;

    public bool MusicEnabled = true;
}
