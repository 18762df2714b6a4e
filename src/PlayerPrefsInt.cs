/*
 * Holds one integer per user in memory and reads or writes it in PlayerPrefs under a key built
 * from a resolved prefix and the session user id. SetValue changes only memory until Save is
 * called.
 */
using UnityEngine;

class PlayerPrefsInt
{
    int value;

    public void Load()
    {
        value = PlayerPrefs.GetInt(GetKey());
    }

    public int GetValue()
    {
        return value;
    }

    public void SetValue(int newValue)
    {
        value = newValue;
    }

    string GetKey()
    {
        // Rebuilt on each Load and Save, so the key follows whichever user the session currently
        // reports.
        string userId = PlayerIOSession.GetInstance().GetUserId();
        return StringResolver.ResolveString(85297365) + userId;
    }

    public void Save()
    {
        PlayerPrefs.SetInt(GetKey(), value);
    }
}
