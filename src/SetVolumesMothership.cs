/*
 * Links two Fabric audio groups to the injected volume settings. InitializeAndSet registers
 * WhenChangeMasterVolumes as a listener, then either applies stored volumes to the groups or
 * stores the groups' current volumes as the settings. In both cases it reports the result to the
 * preferences store, and later changes reach the groups through the listener.
 */
using Fabric;
using Svelto.IoC;

public class SetVolumesMothership : IVolumeSetter
{
    VolumeSettings _volumeSettings;
    AudioPreferencesStore _volumeMixer;

    [Inject]
    internal VolumeSettings VolumeSettings
    {
        private get
        {
            return _volumeSettings;
        }
        set
        {
            _volumeSettings = value;
        }
    }

    [Inject]
    internal AudioPreferencesStore VolumeMixer
    {
        private get
        {
            return _volumeMixer;
        }
        set
        {
            _volumeMixer = value;
        }
    }
    
    GroupComponent _musicGroup;
    GroupComponent _soundGroup;
    
    public void InitializeAndSet(GroupComponent musicGroup, GroupComponent soundGroup, GroupComponent hits)
    {
        // With no settings injected, nothing is stored or registered.
        if (VolumeSettings != null)
        {
            _musicGroup = musicGroup;
            _soundGroup = soundGroup;
            
            // Registered before the volumes are applied, so later changes also reach these groups.
            VolumeSettings.Add(WhenChangeMasterVolumes);

            if (VolumeSettings.HasAudioUpdated())
            {
                _musicGroup.Volume = VolumeSettings.GetMusicAudioVolume();
                _soundGroup.Volume = VolumeSettings.GetEffectAudioVolume();
                
                this.VolumeMixer.OnAudioChanged(_musicGroup.Volume, _soundGroup.Volume);
            }
            else
            { 
                // No stored audio yet, so the groups' existing volumes become the settings and the
                // UI volume is resubmitted unchanged.
                VolumeSettings.Submit(_musicGroup.Volume, _soundGroup.Volume, VolumeSettings.GetUiAudioVolume());
                
                this.VolumeMixer.OnAudioChanged(_musicGroup.Volume, _soundGroup.Volume);
            }
        }
    }
    
    public void SaveSettings()
    {
        if (VolumeSettings != null)
        {
            VolumeSettings.Save();
        }
    }
    
    /// <summary>
    /// Expects InitializeAndSet to have stored both groups first.
    /// </summary>
    public void WhenChangeMasterVolumes(float musicVolume, float soundVolume, float scaler)
    {
        _musicGroup.Volume = musicVolume;
        _soundGroup.Volume = soundVolume;
    }
}
