/* Stand-in for NGUI's Localization: there are no text tables, so Get returns the key it is given.
   The selected language and the list of known languages are kept; the language is remembered in
   PlayerPrefs under "Language" as the library does. */
using UnityEngine;

public static class Localization
{
    const string LanguagePrefsKey = "Language";
    const string DefaultLanguage = "English";

    static string mLanguage;
    static string[] mKnownLanguages = new string[0];

    public static string[] knownLanguages
    {
        get { return mKnownLanguages; }
        set { mKnownLanguages = value ?? new string[0]; }
    }

    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(mLanguage))
            {
                string fallback = mKnownLanguages.Length > 0 ? mKnownLanguages[0] : DefaultLanguage;
                mLanguage = PlayerPrefs.GetString(LanguagePrefsKey, fallback);
            }
            return mLanguage;
        }
        set
        {
            if (mLanguage != value)
            {
                mLanguage = value;
                PlayerPrefs.SetString(LanguagePrefsKey, value);
            }
        }
    }

    public static string Get(string key)
    {
        return key;
    }
}
