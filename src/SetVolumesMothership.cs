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
        if (VolumeSettings != null)
        {
            _musicGroup = musicGroup;
            _soundGroup = soundGroup;
            
            VolumeSettings.SlidersUpdated(WhenChangeMasterVolumes);

            if (VolumeSettings.AreSlidersSet())
            {
                _musicGroup.Volume = VolumeSettings.GetMasterMusicVolume();
                _soundGroup.Volume = VolumeSettings.GetMasterSoundVolume();
                
                this.VolumeMixer.UpdateSlider(_musicGroup.Volume, _soundGroup.Volume);
            }
            else
            { 
                VolumeSettings.SetSliders(_musicGroup.Volume, _soundGroup.Volume, VolumeSettings.GetScaler());
                
                this.VolumeMixer.UpdateSlider(_musicGroup.Volume, _soundGroup.Volume);
            }
        }
    }
    
    public void SaveSettings()
    {
        if (VolumeSettings != null)
        {
            VolumeSettings.StoreSliderValues();
        }
    }
    
    public void WhenChangeMasterVolumes(float musicVolume, float soundVolume, float scaler)
    {
        _musicGroup.Volume = musicVolume;
        _soundGroup.Volume = soundVolume;
    }
}
