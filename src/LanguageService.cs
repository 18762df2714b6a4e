/// <summary>
/// Reads the current and known languages from Localization. Setting a different language updates
/// Localization and tells the Fabric manager to switch to the same name, while setting the current
/// language again does nothing.
/// </summary>
internal sealed class LanguageService
{
    internal string GetLanguage()
    {
        return Localization.language;
    }

    internal string[] GetKnownLanguages()
    {
        return Localization.knownLanguages;
    }

    internal void SetLanguage(string newLanguage)
    {
        if (Localization.language != newLanguage)
        {
            Localization.language = newLanguage;
            Fabric.FabricManager.Instance.SetLanguageByName(newLanguage);
        }
    }
}
