/*
 * Keeps the music and effects volumes and the sound and vibration toggles in memory. They are
 * loaded from Unity PlayerPrefs in OnDependenciesInjected and written back only when Save is
 * called. SetValues replaces all four values and then notifies listeners with the two volumes and
 * the sound flag; the vibration flag is not passed to them. Listeners hear only SetValues calls,
 * not the initial load.
 */
using System;

sealed class AudioSettings : ComponentBase2
{
    /// <summary>
    /// Numeric ids that StringResolver.ResolveString turns into PlayerPrefs key names; each setting
    /// uses the same id for loading and saving.
    /// </summary>
    const int MUSIC_VOLUME_KEY = 85274524;
    const int SFX_VOLUME_KEY = 85274502;
    const int SOUND_ENABLED_KEY = 85274536;
    const int VIBRATION_ENABLED_KEY = 85274207;

    float musicVolume;
    float sfxVolume;
    bool soundEnabled;
    bool vibrationEnabled;

    /// <summary>
    /// Starts as an empty delegate, so SetValues can invoke it without a null check even after
    /// every listener has been removed.
    /// </summary>
    Action<float, float, bool> onChanged = delegate { };

    public void AddChangeListener(Action<float, float, bool> listener)
    {
        onChanged += listener;
    }

    public void RemoveChangeListener(Action<float, float, bool> listener)
    {
        onChanged -= listener;
    }

    public void OnDependenciesInjected()
    {
        // Either volume falls back to 0.5 when its key has never been saved.
        musicVolume = UnityEngine.PlayerPrefs.GetFloat(StringResolver.ResolveString(MUSIC_VOLUME_KEY), 0.5f);
        sfxVolume = UnityEngine.PlayerPrefs.GetFloat(StringResolver.ResolveString(SFX_VOLUME_KEY), 0.5f);
        // A toggle is read only if its key exists; otherwise it keeps the field default of false.
        // A stored 1 means enabled, and any other int means disabled.
        if (UnityEngine.PlayerPrefs.HasKey(StringResolver.ResolveString(SOUND_ENABLED_KEY)))
            soundEnabled = UnityEngine.PlayerPrefs.GetInt(StringResolver.ResolveString(SOUND_ENABLED_KEY)) == 1;
        if (UnityEngine.PlayerPrefs.HasKey(StringResolver.ResolveString(VIBRATION_ENABLED_KEY)))
            vibrationEnabled = UnityEngine.PlayerPrefs.GetInt(StringResolver.ResolveString(VIBRATION_ENABLED_KEY)) == 1;
    }

    public float GetMusicVolume()
    {
        return musicVolume;
    }

    public float GetSfxVolume()
    {
        return sfxVolume;
    }

    public bool IsSoundEnabled()
    {
        return soundEnabled;
    }

    public bool IsVibrationEnabled()
    {
        return vibrationEnabled;
    }

    /// <summary>
    /// Changes only the in-memory values; call Save afterwards for them to survive a restart.
    /// </summary>
    public void SetValues(float musicVolume, float sfxVolume, bool soundEnabled, bool vibrationEnabled)
    {
        this.musicVolume = musicVolume;
        this.sfxVolume = sfxVolume;
        this.soundEnabled = soundEnabled;
        this.vibrationEnabled = vibrationEnabled;
        onChanged(this.musicVolume, this.sfxVolume, this.soundEnabled);
    }

    public void Save()
    {
        UnityEngine.PlayerPrefs.SetFloat(StringResolver.ResolveString(MUSIC_VOLUME_KEY), musicVolume);
        UnityEngine.PlayerPrefs.SetFloat(StringResolver.ResolveString(SFX_VOLUME_KEY), sfxVolume);
        // Booleans are stored as 1 or 0 ints, which matches the == 1 test used when loading.
        UnityEngine.PlayerPrefs.SetInt(StringResolver.ResolveString(SOUND_ENABLED_KEY), soundEnabled ? 1 : 0);
        UnityEngine.PlayerPrefs.SetInt(StringResolver.ResolveString(VIBRATION_ENABLED_KEY), vibrationEnabled ? 1 : 0);
    }
}
