/* Stand-in for NGUI's Localization: the known languages are read, as the library reads them, from
   the header row ("KEY" and one column a language) of the Localization text asset in Resources;
   there are no texts, so Get returns the key it is given. The selected language is remembered in
   PlayerPrefs under "Language" as the library does. */
using UnityEngine;

public static class Localization
{
    const string LanguagePrefsKey = "Language";
    const string DefaultLanguage = "English";

    static string mLanguage;
    static string[] mKnownLanguages;

    public static string[] knownLanguages
    {
        get
        {
            if (mKnownLanguages == null)
            {
                mKnownLanguages = LoadLanguages(Resources.Load<TextAsset>("Localization"));
            }
            return mKnownLanguages;
        }
    }

    static string[] LoadLanguages(TextAsset asset)
    {
        string[] header = asset.text.Split('\n')[0].Trim().Split(',');
        if (header[0] != "KEY")
        {
            return new string[0];
        }
        return System.Array.ConvertAll(header[1..], column => column.Trim());
    }

    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(mLanguage))
            {
                string fallback = knownLanguages.Length > 0 ? knownLanguages[0] : DefaultLanguage;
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
