/*
 * The settings screen's view: music and effects volume sliders, the graphics quality and language
 * lists, and the social toggles. It hands itself to the SettingsScreenController once its
 * dependencies are in and starts hidden. Showing it fills the controls from the current settings.
 * Its buttons arrive as ButtonType signals: SettingsOk applies and saves what the controls hold,
 * and when the quality changed it keeps the new quality only if the player confirms before the
 * countdown of the confirm panel sends Cancel (SettingsConfirmOk keeps it, SettingsConfirmCancel or
 * Cancel puts the old one back). SettingsCancel closes without changing anything.
 */
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

internal sealed class SettingsScreen : MonoBehaviour, ComponentBase2, IChainListener
{
    public UISlider musicSlider;
    public UISlider effectsSlider;
    public UIPopupList qualityList;
    public UIPopupList languageList;
    public UIToggle socialToggle;
    public UIToggle tutorialVoiceToggle;
    public GameObject confirmPanel;

    bool _isActive;
    int _previousQuality;

    [Inject]
    internal SettingsScreenController Controller { private get; set; }

    [Inject]
    internal GuiScreenController ScreenController { private get; set; }

    [Inject]
    internal VolumeSettings Volumes { private get; set; }

    [Inject]
    internal AudioPreferencesStore AudioPreferences { private get; set; }

    [Inject]
    internal IVolumeSetter VolumeSetter { private get; set; }

    [Inject]
    internal LanguageService Languages { private get; set; }

    [Inject]
    internal ToggleSettingsService SocialSettings { private get; set; }

    public void OnDependenciesInjected()
    {
        Controller.Screen = this;
        Hide();
    }

    public void Show()
    {
        musicSlider.value = Volumes.GetMusicAudioVolume();
        effectsSlider.value = Volumes.GetEffectAudioVolume();
        int quality = QualitySettings.GetQualityLevel();
        qualityList.value = quality < qualityList.items.Count ? qualityList.items[quality] : null;
        languageList.items.Clear();
        languageList.items.AddRange(Languages.GetKnownLanguages());
        languageList.value = Languages.GetLanguage();
        socialToggle.value = SocialSettings.IsEnabled();
        tutorialVoiceToggle.value = SocialSettings.IsInverted();
        confirmPanel.SetActive(false);
        _isActive = true;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        _isActive = false;
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void Listen(object message)
    {
        if (!(message is ButtonType))
        {
            return;
        }
        switch ((ButtonType)message)
        {
            case ButtonType.SettingsOk:
                Apply();
                break;
            case ButtonType.SettingsCancel:
                Close();
                break;
            case ButtonType.SettingsConfirmOk:
                confirmPanel.SetActive(false);
                Close();
                break;
            case ButtonType.SettingsConfirmCancel:
            case ButtonType.Cancel:
                QualitySettings.SetQualityLevel(_previousQuality);
                confirmPanel.SetActive(false);
                Close();
                break;
        }
    }

    void Apply()
    {
        Volumes.Submit(musicSlider.value, effectsSlider.value, Volumes.GetUiAudioVolume());
        AudioPreferences.OnAudioChanged(musicSlider.value, effectsSlider.value);
        VolumeSetter.SaveSettings();
        Languages.SetLanguage(languageList.value);
        SocialSettings.SetFlags(socialToggle.value, tutorialVoiceToggle.value);
        SocialSettings.Save();

        _previousQuality = QualitySettings.GetQualityLevel();
        int quality = qualityList.items.IndexOf(qualityList.value);
        if (quality >= 0 && quality != _previousQuality)
        {
            QualitySettings.SetQualityLevel(quality);
            confirmPanel.SetActive(true);
        }
        else
        {
            Close();
        }
    }

    void Close()
    {
        ScreenController.RequestGuiInputChange(GuiScreens.None, GuiInputType.Hide);
    }
}
