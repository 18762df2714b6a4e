/*
 * The client's start-up step: loads, once a run, the text tables the screens read (the table of
 * the operation codes and the localised string table). The login scene loads them as it wakes
 * (GetAllResources); the mothership and battle roots call Init, which loads them when the run did
 * not start at the login.
 */
internal static class Bootstrapper
{
    private static bool _resourcesLoaded;

    public static void Init()
    {
        if (!_resourcesLoaded)
        {
            GetAllResources();
        }
    }

    public static void GetAllResources()
    {
        LocalizedStringTable<LocalizationTable>.GetInstance();
        LocalizationSetup.RegisterLocalizedStrings();
        _resourcesLoaded = true;
    }
}
