/*
 * Binds three audio groups (music, effects, UI) to stored volume settings. InitializeAndSet
 * registers SetVolumes with the settings. It then either applies stored volumes to the groups or
 * seeds the settings from the groups' current volumes, and reports music and effect levels to the
 * audio preferences store. SaveSettings persists through the same settings object.
 */
using Fabric;
using Svelto.IoC;

internal sealed class VolumePresenter : IVolumeSetter
{
    public void InitializeAndSet(GroupComponent musicAudioGroup, GroupComponent effectAudioGroup, GroupComponent uiAudioGroup)
    {
        // Without injected settings, the groups are not stored and no listener is registered.
        if (VolumeSettings != null)
        {
            _musicAudioGroup = musicAudioGroup;
            _effectAudioGroup = effectAudioGroup;
            _uiAudioGroup = uiAudioGroup;
            VolumeSettings.Add(SetVolumes);

            // Settings that already hold updated audio override the groups. Otherwise the groups'
            // current volumes are submitted as the starting values.
            if (VolumeSettings.HasAudioUpdated())
            {
                _musicAudioGroup.Volume = VolumeSettings.GetMusicAudioVolume();
                _effectAudioGroup.Volume = VolumeSettings.GetEffectAudioVolume();
                _uiAudioGroup.Volume = VolumeSettings.GetUiAudioVolume();
                // Only music and effect volumes reach the preferences store; the UI volume is not
                // passed.
                AudioPreferences.OnAudioChanged(_musicAudioGroup.Volume, _effectAudioGroup.Volume);
            }
            else
            {
                VolumeSettings.Submit(_musicAudioGroup.Volume, _effectAudioGroup.Volume, _uiAudioGroup.Volume);
                AudioPreferences.OnAudioChanged(_musicAudioGroup.Volume, _effectAudioGroup.Volume);
            }

        }
    }

    public void SaveSettings()
    {
        if (VolumeSettings != null)
            VolumeSettings.Save();
    }

    /// <summary>
    /// Registered with the settings in InitializeAndSet, so the groups are set before the settings
    /// can call this through that registration.
    /// </summary>
    public void SetVolumes(float musicVolume, float effectVolume, float uiVolume)
    {
        _musicAudioGroup.Volume = musicVolume;

        _effectAudioGroup.Volume = effectVolume;

        _uiAudioGroup.Volume = uiVolume;
    }

    [Inject] internal VolumeSettings VolumeSettings { private get; set; }
    [Inject] internal AudioPreferencesStore AudioPreferences { private get; set; }

    private GroupComponent _musicAudioGroup;
    private GroupComponent _effectAudioGroup;
    private GroupComponent _uiAudioGroup;
}
